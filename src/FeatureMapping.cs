namespace RATProSPlus
{
   using System.Collections.Generic;

   //*****************************************************************************
   /// <summary>
   /// Feature map: the button each of the mouse's features is assigned to
   /// </summary>
   //*****************************************************************************
   public class FeatureMapping
   {
      #region Public Fields
      /// <summary>
      /// Feature keys, 0 to 3.
      /// </summary>
      public const byte BUTTON_ID_DPI = 0x00;
      public const byte BUTTON_ID_SR = 0x01;
      public const byte KEY_ID_RESERVED_BUTTON1 = 0x02;
      public const byte KEY_ID_RESERVED_BUTTON2 = 0x03;
      #endregion

      #region Private Fields
      private const byte FEATURE_KEY_COUNT = 4;
      /// <summary>
      /// The button assigned to each feature key, indexed by key.
      /// </summary>
      private readonly byte[] m_assignments = new byte[FEATURE_KEY_COUNT];
      #endregion

      //*****************************************************************************
      //  Constructor: FeatureMapping
      //*****************************************************************************
      public FeatureMapping(RatProSPlusInterface.ButtonId button)
      {
         // Every feature starts on the same button.
         for (int key = 0; key < FEATURE_KEY_COUNT; ++key)
         {
            this.m_assignments[key] = (byte)button;
         }
      }

      //*****************************************************************************
      /// <summary>
      /// Assign a button to a feature
      /// </summary>
      /// <param name="button">The button id</param>
      /// <param name="key">The feature key</param>
      //*****************************************************************************
      public void SetFeatureAssignment(RatProSPlusInterface.ButtonId button, byte key)
      {
         this.m_assignments[key] = (byte)button;
      }

      //*****************************************************************************
      /// <summary>
      /// The map as chunks of at most 8 bytes, each a run of (key, button) pairs
      /// </summary>
      /// <returns>The chunks; the four pairs fill exactly one</returns>
      //*****************************************************************************
      public List<byte[]> Serialize()
      {
         byte[] chunk = new byte[FEATURE_KEY_COUNT * 2];
         for (byte key = 0; key < FEATURE_KEY_COUNT; ++key)
         {
            chunk[key * 2] = key;
            chunk[(key * 2) + 1] = this.m_assignments[key];
         }
         return new List<byte[]> { chunk };
      }
   }
}
