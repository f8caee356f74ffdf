namespace RATProSPlus.Models
{
   using Saitek.Devices;
   using Saitek.Interfaces;

   //*****************************************************************************
   /// <summary>
   /// Settings of the mouse's sensor
   /// </summary>
   //*****************************************************************************
   public class SensorSettings : ISensorSettings
   {
      /// <summary>
      /// Which button each feature is on. No feature has a button until a profile is loaded.
      /// </summary>
      public FeatureMapping FeatureMap { get; } =
         new FeatureMapping(RatProSPlusInterface.ButtonId.UnSelected);

      //*****************************************************************************
      /// <summary>
      /// Put the settings back to their defaults, the ones the reset packets carry
      /// </summary>
      /// <param name="device">The device being reset</param>
      //*****************************************************************************
      public void ResetGlobalSettings(ProfileDevice device)
      {
         this.FeatureMap.SetFeatureAssignment(RatProSPlusInterface.ButtonId.DpiCycle, FeatureMapping.BUTTON_ID_DPI);
         this.FeatureMap.SetFeatureAssignment(RatProSPlusInterface.ButtonId.PrecisionAimButton, FeatureMapping.BUTTON_ID_SR);
         this.FeatureMap.SetFeatureAssignment(RatProSPlusInterface.ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON1);
         this.FeatureMap.SetFeatureAssignment(RatProSPlusInterface.ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON2);
      }
   }
}
