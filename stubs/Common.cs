//*****************************************************************************
// Stand-in for the host framework's Saitek.Common, Saitek.CustomArgs and
// Saitek.Interfaces: a colour, the profile event arguments and the sensor
// settings interface.
//*****************************************************************************
namespace Saitek.Common
{
   /// <summary>
   /// An LED colour
   /// </summary>
   public class Colour
   {
      public byte R { get; set; }

      public byte G { get; set; }

      public byte B { get; set; }
   }
}

namespace Saitek.CustomArgs
{
   using System.Collections.Generic;

   /// <summary>
   /// Arguments of a profile event that carries nothing
   /// </summary>
   public class NoArgs
   {
   }

   /// <summary>
   /// Arguments of the new profile data event: the new profile's packets, in order
   /// </summary>
   public class NewProfileDataArgs
   {
      public NewProfileDataArgs(IEnumerable<byte[]> packets)
      {
         this.Packets = new List<byte[]>(packets);
      }

      public List<byte[]> Packets { get; private set; }
   }
}

namespace Saitek.Interfaces
{
   using Saitek.Devices;

   /// <summary>
   /// Settings of a device's sensor
   /// </summary>
   public interface ISensorSettings
   {
      void ResetGlobalSettings(ProfileDevice device);
   }
}
