//*****************************************************************************
// Does the profile-editing host program's part: finds the mouse, hands the device
// interface the device and the profile document, and raises the host's profile
// events.
//*****************************************************************************
namespace HostExample
{
   using System;
   using System.Linq;
   using RATProSPlus;
   using Saitek.Branding.Mainstream.Models.Device;
   using Saitek.CustomArgs;
   using Saitek.Devices;
   using Saitek.ProfileEditorControl;
   using Saitek.ProfileEvents;

   /// <summary>
   /// Runs the host's part once: checks the device, hands the interface the mouse, slot and profile
   /// path, subscribes, initializes, raises the profile events, then prints what reached the mouse.
   /// </summary>
   public static class Program
   {
      /// <summary>
      /// Returns 2 when fewer than five arguments are given, 1 when the device is rejected, and 0
      /// after a full run.
      /// </summary>
      public static int Main(string[] args)
      {
         if (args.Length < 5)
         {
            Console.WriteLine("Usage: HostExample.exe VID PID INTERFACE SLOT PROFILE_FILE [PACKET_HEX ...]");
            return 2;
         }

         RatProSPlusInterface ratPro = RatProSPlusInterface.Instance;
         // Each id may be hex or decimal, so 0x0738 and 1848 give the same vendor; a value neither
         // form accepts throws.
         Device device = new Device { Vid = ParseNumber(args[0]), Pid = ParseNumber(args[1]), Interface = ParseNumber(args[2]) };
         if (!ratPro.IsDeviceValid(device))
         {
            Console.WriteLine("{0} {1} interface {2} is not a device this interface drives.", args[0], args[1], args[2]);
            return 1;
         }

         ProfileDevice mouse = new ProfileDevice();
         // Device, slot and path are set before Initialize and before any event, since the base
         // class reads SelectedProfile and ProfileDevice when a profile event fires.
         ratPro.ProfileDevice = mouse;
         ratPro.SelectedProfile = ParseNumber(args[3]);
         ProfileDoc.Instance.Profile.Doc.Title.Path = args[4];
         ratPro.LoadSettingsCompleted += (sender, e) => Console.WriteLine("LoadSettingsCompleted");
         ratPro.PreviewOnSaveCommand += (sender, e) => Console.WriteLine("PreviewOnSaveCommand");
         ratPro.ResetSettings += (sender, e) => Console.WriteLine("ResetSettings");
         ratPro.Initialize();

         ProfileEvents.ProfileEventList events = ProfileEvents.EventsInstance.Events;
         // Every argument after the fifth becomes one packet, in order; with none, the new profile
         // data is empty.
         events.NewProfileData.Invoke(new NewProfileDataArgs(args.Skip(5).Select(ParsePacket)));
         events.Command_DeleteProfile.Invoke(new NoArgs());
         events.Command_SaveProfile.Invoke(new NoArgs());
         ratPro.InvokeResetSettings();

         Console.WriteLine("Packets written to the device:");
         foreach (byte[] packet in mouse.Packets)
         {
            Console.WriteLine(BitConverter.ToString(packet).Replace("-", string.Empty));
         }
         Console.WriteLine("DPI presets:");
         foreach (ObservableDpiValue dpi in RatProSPlusInterface.CurrentValues)
         {
            Console.WriteLine("{0} x {1}{2}", dpi.X, dpi.Y, dpi.Enabled ? string.Empty : " (disabled)");
         }

         ratPro.Dispose();
         return 0;
      }

      /// <summary>
      /// A number given as hex (0x0738) or decimal
      /// </summary>
      private static int ParseNumber(string value)
      {
         // The prefix check ignores case, so 0X1734 is read as hex too.
         return value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(value, 16) : Convert.ToInt32(value);
      }

      /// <summary>
      /// A packet given as hex digits, two a byte
      /// </summary>
      private static byte[] ParsePacket(string hex)
      {
         // Two digits make a byte and an odd trailing digit is dropped, so 1210 gives 12 10 and
         // 123 gives just 12.
         return Enumerable.Range(0, hex.Length / 2).Select(index => Convert.ToByte(hex.Substring(index * 2, 2), 16)).ToArray();
      }
   }
}
