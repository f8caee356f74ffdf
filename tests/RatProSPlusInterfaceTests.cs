namespace RATProSPlus.Tests
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Reflection;
   using System.Xml.Linq;
   using RATProSPlus.Models;
   using SaiNode.Schema.SD;
   using Saitek.CustomArgs;
   using Saitek.Devices;
   using Saitek.ProfileEditorControl;
   using Saitek.ProfileEvents;
   using Xunit;
   using static Saitek.RATPro.RatProInterface;

   //*****************************************************************************
   /// <summary>
   /// Each test does the host's part: it hands the interface a device and a profile
   /// document, initializes it, and raises the host's profile events.
   /// </summary>
   //*****************************************************************************
   public class RatProSPlusInterfaceTests : IDisposable
   {
      /// <summary>
      /// Instance is one object for every test, which is why each registration made in the
      /// constructor is paired with a removal in Dispose.
      /// </summary>
      private readonly RatProSPlusInterface ratPro = RatProSPlusInterface.Instance;
      private readonly ProfileEvents.ProfileEventList events = ProfileEvents.EventsInstance.Events;
      private readonly ProfileDevice device = new ProfileDevice();
      /// <summary>
      /// A fresh GUID name per test, so File.Exists speaks only of the file this test's saves
      /// write.
      /// </summary>
      private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
      /// <summary>
      /// Each handler appends one line, so log holds the interface's events in the order they
      /// fired.
      /// </summary>
      private readonly List<string> log = new List<string>();
      private readonly EventHandler onLoaded;
      private readonly EventHandler onPreviewSave;
      private readonly EventHandler onReset;

      public RatProSPlusInterfaceTests()
      {
         // Records the packet count when LoadSettingsCompleted fires; the expected 4 after a
         // two-packet profile means it fires after the lock, both packets and the unlock are
         // written.
         this.onLoaded = (sender, args) => this.log.Add("loaded after " + this.device.Packets.Count);
         // Records whether the settings file exists yet, so the save test can tell the preview
         // fires before the file is written.
         this.onPreviewSave = (sender, args) => this.log.Add("preview, file written: " + File.Exists(this.path));
         // Records the sender's type, to check that the interface itself raises ResetSettings.
         this.onReset = (sender, args) => this.log.Add("reset by " + sender.GetType().Name);
         this.ratPro.LoadSettingsCompleted += this.onLoaded;
         this.ratPro.PreviewOnSaveCommand += this.onPreviewSave;
         this.ratPro.ResetSettings += this.onReset;
         // Device, slot and path are set before Initialize; the profile handlers read them when
         // the events fire, not when they are registered.
         this.ratPro.ProfileDevice = this.device;
         this.ratPro.SelectedProfile = 0;
         ProfileDoc.Instance.Profile.Doc.Title.Path = this.path;
         this.ratPro.Initialize();
      }

      public void Dispose()
      {
         // Uninitialize is all the base Dispose does; the handlers are removed afterwards so that
         // handlers from finished tests do not pile up on the shared interface.
         this.ratPro.Uninitialize();
         this.ratPro.LoadSettingsCompleted -= this.onLoaded;
         this.ratPro.PreviewOnSaveCommand -= this.onPreviewSave;
         this.ratPro.ResetSettings -= this.onReset;
         // File.Delete does nothing when the file is absent, as in tests that never save.
         File.Delete(this.path);
      }

      private static string Hex(byte[] packet)
      {
         // Bytes 0x08, 0x02, 0x01 become 080201: upper-case with no separators.
         return BitConverter.ToString(packet).Replace("-", string.Empty);
      }

      private object CallProtected(string name, params object[] args)
      {
         // Finds a non-public instance method by name and by the runtime types of the arguments,
         // so no argument may be null, since its type is read.
         return typeof(RatProSPlusInterface)
            .GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null,
                       Array.ConvertAll(args, arg => arg.GetType()), null)
            .Invoke(this.ratPro, args);
      }

      [Fact]
      public void RecognisesTheMouseOnInterfaceOneOnly()
      {
         // Only vendor 0738, product 1734 on interface 1 is accepted; each rejected device changes
         // one of the three fields.
         Assert.True(this.ratPro.IsDeviceValid(new Device { Vid = 0x0738, Pid = 0x1734, Interface = 1 }));
         Assert.False(this.ratPro.IsDeviceValid(new Device { Vid = 0x0738, Pid = 0x1734, Interface = 0 }));
         Assert.False(this.ratPro.IsDeviceValid(new Device { Vid = 0x0738, Pid = 0x1735, Interface = 1 }));
         Assert.False(this.ratPro.IsDeviceValid(new Device { Vid = 0x0739, Pid = 0x1734, Interface = 1 }));
      }

      [Fact]
      public void DisposeRemovesTheHandlersThatInitializeRegistered()
      {
         // Initialize fills eight control assignments, and the back scroll entry carries a
         // direction.
         Assert.Equal(8, this.ratPro.ControlAssignments.Count);
         Assert.Equal(Directional.AxisDirection.backwards,
            this.ratPro.ControlAssignments[(int)RatProSPlusInterface.ButtonId.ScrollWheelBack].Direction);

         // After Dispose, no event may write a packet, save a file or reach a handler.
         this.ratPro.Dispose();
         this.events.NewProfileData.Invoke(new NewProfileDataArgs(new[] { new byte[] { 0x12 } }));
         this.events.Command_DeleteProfile.Invoke(new NoArgs());
         this.events.ProfileRenamed.Invoke(new NoArgs());
         this.events.Command_SaveProfile.Invoke(new NoArgs());
         Assert.Empty(this.device.Packets);
         Assert.False(File.Exists(this.path));
         Assert.Empty(this.log);

         // Initialized again, one save command saves once.
         this.ratPro.Initialize();
         this.events.Command_SaveProfile.Invoke(new NoArgs());
         // A single entry shows that Initialize after Dispose registers each handler once, not
         // twice.
         Assert.Single(this.log);
      }

      [Fact]
      public void NewProfileDataReachesTheSelectedSlotInsideItsLock()
      {
         // Slot 2 gives the lock packet 08 02 01; the unlock packet is the single byte 0B.
         this.ratPro.SelectedProfile = 2;
         byte[][] profile = { new byte[] { 0x12, 0x10 }, new byte[] { 0x19, 0xFF } };

         this.events.NewProfileData.Invoke(new NewProfileDataArgs(profile));

         // The profile's own packets pass through unchanged between the lock and the unlock, which
         // the base class adds only when IsDeviceLockingEnabled is set.
         Assert.Equal(new[] { "080201", "1210", "19FF", "0B" }, this.device.Packets.Select(Hex));
         Assert.Equal(new[] { "loaded after 4" }, this.log);
         SensorSettings settings = (SensorSettings)this.ratPro.GetSensorSettings();
         // After the load, the feature map holds the reset assignments, keys 0 to 3 on buttons 05,
         // 04, FF and FF.
         Assert.Equal("0005010402FF03FF", Hex(settings.FeatureMap.Serialize().Single()));
      }

      [Fact]
      public void SaveWritesTheSettingsAfterThePreview()
      {
         this.events.Command_SaveProfile.Invoke(new NoArgs());

         // The preview entry saw no file, so PreviewOnSaveCommand fires before the settings are
         // written.
         Assert.Equal(new[] { "preview, file written: False" }, this.log);
         XElement root = XDocument.Load(this.path).Root;
         Assert.Equal("RATProSPlus", root.Name.LocalName);
         // One element per control assignment, matching the eight counted after Initialize, under
         // the XmlRootTag root.
         Assert.Equal(8, root.Elements().Count());

         // A rename saves under the document's new path.
         string renamed = this.path + ".renamed.xml";
         ProfileDoc.Instance.Profile.Doc.Title.Path = renamed;
         // ProfileRenamed reads the document path when it is raised, so setting the path first
         // moves the save to the new file.
         this.events.ProfileRenamed.Invoke(new NoArgs());
         Assert.Equal("RATProSPlus", XDocument.Load(renamed).Root.Name.LocalName);
         File.Delete(renamed);
      }

      [Fact]
      public void DeleteProfileClearsTheSelectedSlot()
      {
         this.ratPro.SelectedProfile = 3;

         this.events.Command_DeleteProfile.Invoke(new NoArgs());

         // The delete writes exactly the clear packets for the selected slot, in their order.
         Assert.Equal(this.ratPro.GetClearProfilePackets(SupportedSensors.Rat, 3).Select(Hex),
                      this.device.Packets.Select(Hex));
         Assert.Equal("080301", Hex(this.device.Packets[0]));
         // 09 is the single-byte packet from PacketClearProfile, written right after the slot-3
         // lock 08 03 01.
         Assert.Equal("09", Hex(this.device.Packets[1]));
         Assert.Equal("0A" + new string('0', 32), Hex(this.device.Packets[2]));
         // The feature map: header, then DPI on button 5, SR on 4, both reserved keys on FF.
         Assert.Equal("0106010005010402FF03FF", Hex(this.device.Packets[3]));
         // The DPI levels are the reset defaults that CurrentValues shows: 800, 1600 and 7200.
         Assert.Equal("12" + "1000100001" + "2000200001" + "9000900001", Hex(this.device.Packets[6]));
      }

      /// <summary>
      /// Slots 0 to 3 each get a colour packet of three zones, three bytes each, while slot 4 gets
      /// one with no zones; every slot's packets start with its lock and end with the unlock.
      /// </summary>
      [Theory]
      [InlineData(0, "19FF0000FF0000FF0000", "FE01FFA00F")]
      [InlineData(1, "19FF0000FF0000FF0000", "FE00FFA00F")]
      [InlineData(2, "190000FF0000FF0000FF", "FE00FFA00F")]
      [InlineData(3, "19FF00FFFF00FFFF00FF", "FE00FFA00F")]
      [InlineData(4, "19", "FE00FFA00F")]
      public void ClearProfilePacketsLockTheSlotAndSetItsLeds(byte slot, string colours, string effect)
      {
         List<string> packets = this.ratPro.GetClearProfilePackets(SupportedSensors.Rat, slot).Select(Hex).ToList();

         Assert.Equal(Hex(ProfileDevice.PacketLockProfile(slot, true)), packets.First());
         Assert.Equal(Hex(ProfileDevice.PacketUnlockProfile()), packets.Last());
         Assert.Equal(colours, packets.Single(packet => packet.StartsWith("19")));
         Assert.Equal(effect, packets.Single(packet => packet.StartsWith("FE")));
      }

      [Fact]
      public void ResetPacketsCarryTheFactoryDefaultsOfSlotOne()
      {
         // BuildSettingResetPackets is protected, so it is reached through reflection with the
         // sensor as its one argument.
         List<byte[]> packets = (List<byte[]>)this.CallProtected("BuildSettingResetPackets", SupportedSensors.Rat);

         // In the DPI packet, 800 becomes 10 00, 1600 becomes 20 00 and 7200 becomes 90 00, which
         // is what DpiValue.Serialize gives with a factor of 50.
         Assert.Equal(new[]
            {
               "0106010005010402FF03FF",
               "1700",
               "1B01",
               "12" + "1000100001" + "2000200001" + "9000900001",
               "166400",
               "0F0800080001",
               "19FF0000FF0000FF0000",
               "FE00FFA00F",
            },
            packets.Select(Hex));
      }

      [Fact]
      public void PresetsAndSensorSettingsAreShared()
      {
         // CurrentValues returns the same list on every read.
         Assert.Same(RatProSPlusInterface.CurrentValues, RatProSPlusInterface.CurrentValues);
         Assert.Equal(new[] { 800, 1600, 7200 }, RatProSPlusInterface.CurrentValues.Select(dpi => dpi.X));
         Assert.Equal(new[] { 800, 1600, 7200 }, RatProSPlusInterface.CurrentValues.Select(dpi => dpi.Y));
         Assert.All(RatProSPlusInterface.CurrentValues, dpi => Assert.True(dpi.Enabled));

         Assert.Equal(SupportedSensors.Rat, this.CallProtected("GetInstalledSensor", this.device));
         SensorSettings settings = (SensorSettings)this.ratPro.GetSensorSettings(SupportedSensors.Rat);
         // The no-argument overload and the Rat lookup return the same settings object, so a
         // change made through one shows in the other.
         Assert.Same(this.ratPro.GetSensorSettings(), settings);
         settings.FeatureMap.SetFeatureAssignment(RatProSPlusInterface.ButtonId.ScrollWheelClick, FeatureMapping.BUTTON_ID_DPI);
         // ResetGlobalSettings overwrites the DPI key that was moved to the scroll click, giving
         // back the reset map.
         settings.ResetGlobalSettings(this.device);
         Assert.Equal("0005010402FF03FF", Hex(settings.FeatureMap.Serialize().Single()));
      }

      [Fact]
      public void InvokeResetSettingsRaisesResetSettings()
      {
         this.ratPro.InvokeResetSettings();

         // One call raises ResetSettings once, with the interface itself as the sender.
         Assert.Equal(new[] { "reset by RatProSPlusInterface" }, this.log);
      }
   }
}
