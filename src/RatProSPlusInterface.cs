/*
 * Drives one gaming mouse model through the shared RatProInterface base: it recognises the device
 * by vendor, product and interface number, maps its eight programmable controls, and builds the
 * byte packets that restore factory or per-slot defaults. Every packet is a byte array whose first
 * byte selects the setting and whose remaining bytes come from a settings type's Serialize call.
 * Lists of packets are either uploaded in one batch or written straight to ProfileDevice. One
 * SensorSettings object belongs to each instance and is returned for any sensor query, while a
 * lazily created static instance and a static DPI array are shared by all callers. Profile events
 * drive saving and loading: the constructor registers the save handler, Initialize adds the
 * rename, delete and new-data handlers and registers save again, and Uninitialize removes all
 * four.
 */
namespace RATProSPlus
{
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using Saitek.Branding.Mainstream;
   using Saitek.Branding.Mainstream.Models.Device;
   using Saitek.Common;
   using Saitek.CustomArgs;
   using Saitek.Devices;
   using Saitek.Devices.Sensors;
   using Saitek.Devices.Settings;
   using Saitek.Interfaces;
   using Saitek.ProfileEditorControl;
   using Saitek.ProfileEvents;
   using Saitek.RATPro;
   using Saitek.Serialization;

   //*****************************************************************************
   /// <summary>
   /// RAT Pro  Interface class
   /// </summary>
   //*****************************************************************************
    public class RatProSPlusInterface : RatProInterface, IDisposable
    {
      #region Private Fields
        /// <summary>
        /// IsDeviceValid accepts only interface 1 of the device, so any other interface the same
        /// product exposes is rejected.
        /// </summary>
        private const byte DEVICE_INTERFACE_NUMBER = 1;
        /// <summary>
        /// Holds the same text as XML_ROOT_TAG.
        /// </summary>
        private const string DEVICE_NAME = "RATProSPlus";
        /// <summary>
        /// Returned by XmlRootTag.
        /// </summary>
        private const string XML_ROOT_TAG = "RATProSPlus";
        /// <summary>
        /// Sets the length of the CurrentValues array. The three slots match the three DPI defaults
        /// that both reset builders serialize.
        /// </summary>
        private const byte DPI_MODE_COUNT = 3;
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read.
        /// </summary>
        private static RatProSPlusInterface instance = null;
        /// <summary>
        /// Backing field for CurrentValues. It is static, so every caller shares the same three
        /// elements, and a change to one is seen everywhere.
        /// </summary>
        private static ObservableDpiValue[] dpiInstance = null;
        /// <summary>
        /// The only settings object this interface holds. Both GetSensorSettings overloads return
        /// it, and the new-profile-data handler writes the fixed button assignments into its
        /// FeatureMap.
        /// </summary>
        private RATProSPlus.Models.SensorSettings m_sensorSettings = null;

        #endregion

        #region Public Fields

        /// <summary>
        /// Passed to the base constructor as the programmable section count. It equals the number
        /// of ButtonId members below Undefined, 0 through 7.
        /// </summary>
        public const int PROGRAMMABLE_SECTION_COUNT = 8;

        /// <summary>
        /// Passed to the base constructor as the profile slot count. The colour switches in the
        /// reset builders and SetSnowWhite handle exactly these four slots, 0 to 3.
        /// </summary>
        public const int NUMBER_OF_PROFILE_SLOTS = 4;

        /// <summary>
        /// Passed to the base constructor together with RATPROSPLUS_BALIAS.
        /// </summary>
        public static readonly Guid RATPROSPLUS_ALIAS =
          new Guid("79C3C84B-F0A9-4BF9-B154-7AE12E79A0CA");

        /// <summary>
        /// Second GUID given to the base constructor. It is private even though it sits in the
        /// public region.
        /// </summary>
        private static readonly Guid RATPROSPLUS_BALIAS =
          new Guid("56E98DE1-40F6-4a8c-9055-AB9F7D3D984B");

        #endregion

        #region Public Events
        /// <summary>
        /// Event to tell a control to update
        /// </summary>
        public event EventHandler ResetSettings;

        /// <summary>
        /// Event to tell a control that a save command has been issued
        /// </summary>
        public event EventHandler PreviewOnSaveCommand;

        /// <summary>
        /// Event to tell a control that all data for the device has been loaded
        /// </summary>
        public event EventHandler LoadSettingsCompleted;
        #endregion

        #region Public Enums

        // Note - keep this in sync with with the FeatureMap IDs (index 5 of packet 0104 01 ...)
        public enum ButtonId : byte
        {
          /// <summary>
          /// Values 0 to 7 double as keys into ControlAssignments and as feature map positions.
          /// </summary>
          RightMouseButton = 0,
          ScrollWheelClick = 1,
          Back = 2,
          Forwards = 3,
          PrecisionAimButton = 4,
          DpiCycle = 5,
          /// <summary>
          /// Both wheel directions get their own ID even though they share one control assignment
          /// usage.
          /// </summary>
          ScrollWheelForwards = 6, 
          ScrollWheelBack = 7,
          /// <summary>
          /// First value past the eight programmable controls. It has no entry in
          /// ControlAssignments.
          /// </summary>
          Undefined = 8,
          /// <summary>
          /// Used as the target of SetFeatureAssignment for the reserved keys, leaving them on no
          /// button.
          /// </summary>
          UnSelected = 255,
        }
        #endregion

      //*****************************************************************************
      //  Constructor: RatProSPlusInterface
      //*****************************************************************************
      public RatProSPlusInterface()
          : base(NUMBER_OF_PROFILE_SLOTS, PROGRAMMABLE_SECTION_COUNT,
                 RATPROSPLUS_ALIAS, RATPROSPLUS_BALIAS)
      {
         // Created before anything else so that GetSensorSettings never returns null, even before
         // profile data arrives.
         this.m_sensorSettings = new RATProSPlus.Models.SensorSettings();

         // Set supported sensors.
         this.Sensor = SupportedSensors.Rat;
         // Registers the sensor with the base class. GetInstalledSensor later reports the same Rat
         // value.
         base.AddSupportedSensor(this.Sensor);

         // Device locking is enabled.
         this.IsDeviceLockingEnabled = true;
         // Maps each programmable ButtonId to a control assignment. The six buttons use
         // consecutive values from 0x90002 to 0x90007 with the pressed role. The two wheel entries
         // share 0x10038 with the wheel role and differ only in AxisDirection. Undefined and
         // UnSelected have no entry.
         base.ControlAssignments = new Dictionary<int, ControlAssignment>
            {
                {(int)ButtonId.RightMouseButton, new ControlAssignment(0x90002, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.ScrollWheelClick, new ControlAssignment(0x90003, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.Back,             new ControlAssignment(0x90004, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.Forwards,         new ControlAssignment(0x90005, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.PrecisionAimButton,        new ControlAssignment(0x90006, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.DpiCycle,        new ControlAssignment(0x90007, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.pressed)},
                {(int)ButtonId.ScrollWheelForwards,       new ControlAssignment(0x10038, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.wheel, SaiNode.Schema.SD.Directional.AxisDirection.forwards)},
                {(int)ButtonId.ScrollWheelBack,       new ControlAssignment(0x10038, 0x0001, SaiNode.Schema.SD.PersistRole.EnumRoleType.wheel, SaiNode.Schema.SD.Directional.AxisDirection.backwards)},        
            };

            // Register a save event.
            ProfileEvents.EventsInstance.Events.Command_SaveProfile.Register(this.Event_SaveProfile);

      }

        //*****************************************************************************
        /// <summary>
        /// Gets the instance of this rat pro interface object
        /// </summary>
        /// <returns>An interface to the currently selected rat pro </returns>
        //*****************************************************************************
        public static RatProSPlusInterface Instance
        {
            // Creates the interface on first access and then returns the same object every time.
            // Because the constructor registers the save handler, creating an instance here also
            // hooks it to the save command.
            get
            {
                // The first read goes through this branch, and every later read skips it.
                if (instance == null)
                {
                    instance = new RatProSPlusInterface();
                }
                return instance;
            }
        }

        //*****************************************************************************
        /// <summary>
        /// Gets the rapro sensor settings
        /// </summary>
        /// <returns>Sensors settings object for the RatPro</returns>
        //*****************************************************************************
        public override ISensorSettings GetSensorSettings(SupportedSensors sensor)
        {
            // The sensor argument is ignored, so every sensor value gets the one SensorSettings
            // object.
            return this.GetSensorSettings();
        }

        //*****************************************************************************
        /// <summary>
        /// Gets the rapro sensor settings
        /// </summary>
        /// <returns>Sensors settings object for the RatPro</returns>
        //*****************************************************************************
        public ISensorSettings GetSensorSettings()
        {
            // Returns the object itself, so a change made by the caller alters the settings this
            // interface uses.
            return this.m_sensorSettings;
        }

        //*****************************************************************************
        /// <summary>
        /// Is this device a valid device
        /// </summary>
        /// <param name="value">The device object</param>
        /// <returns>Returns true if this device is valid</returns>
        //*****************************************************************************
        public override bool IsDeviceValid(Device value)
        {
         // All three must match. For example, a device with the right vendor and product IDs but
         // interface 0 fails the last test and is reported invalid.
         if ((value.Vid == 0x0738) && (value.Pid == 0x1734) && (value.Interface == DEVICE_INTERFACE_NUMBER))
         {
            return true;
         }
         else
         {
            return false;
         }
        }

        //*****************************************************************************
        /// <summary>
        /// Gets the dpi values, there are ony 3 for this device
        /// </summary>
        /// <value>Observable dpi array of 3 elements</value>
        /// <returns>An ObservableDpiArray</returns>
        //*****************************************************************************
        public static ObservableDpiValue[] CurrentValues
        {
            // Builds the array only once. Its three entries repeat the DPI defaults that the reset
            // builders send: 800, 1600 and 7200 on both axes.
            get
            {
                if (dpiInstance == null)
                {
                    dpiInstance = new ObservableDpiValue[DPI_MODE_COUNT];
                    dpiInstance[0] = new ObservableDpiValue(800, 800, true);
                    dpiInstance[1] = new ObservableDpiValue(1600, 1600, true);
                    dpiInstance[2] = new ObservableDpiValue(7200, 7200, true);
                }
                return dpiInstance;
            }
        }

      /// <summary>
      /// Overrides the base property with the device's own root tag, returning the same text as
      /// DEVICE_NAME.
      /// </summary>
      public override string XmlRootTag
      {
         get { return XML_ROOT_TAG; }
      }

        //*****************************************************************************
        /// <summary>
        /// Reset this device to manufacturing defaults
        /// </summary>
        //*****************************************************************************
        public override void ResetToFactoryDefaults()
        {

          // Collects every packet for one batched upload at the end, so the device receives them
          // in the order they are added here.
          List<byte[]> resetPackets = new List<byte[]>();
          // Created before any packets are built, tied to this interface and its ProfileDevice.
          var upload = new UploadToDevice(this, base.ProfileDevice);

          // Reset global settings...
          this.GetSensorSettings(this.Sensor).ResetGlobalSettings(base.ProfileDevice);

           
           // Scroll wheel click assignment...
           //   Destination mapping button ID (fc), ID of button that command will map onto 
           //   (default is sent to 0ff as undefined), zero, ID of the command to map (0=bottomn, 9=undefined).
           byte[] scrollWheelClick = { 0x1c, 0xff, 0xf0, 0xf0, 0xff, 0xd0, 0xc0, 0xff, 0xd0, 0x90 };
           // Queued as the first packet of the batch, before any slot is touched.
           resetPackets.Add(scrollWheelClick);


           // This packet is not queued. It goes to the device at once, before the batch upload
           // runs.
           byte[] psaAssign = { 0xCF, 0x01 };
           // The save command is only sent when SendDataToDevice returns 0. Any other result skips
           // the save, and the reset still carries on.
           if (SendDataToDevice(base.ProfileDevice, psaAssign) == 0)
           {
            // Saves the value just sent by psaAssign, ahead of the batch upload.
            SendSaveToDevice(base.ProfileDevice);
           }

           

            // Now do all profiles...
            for (byte profileSlot = 0; profileSlot < base.ProfileSlotCount; ++profileSlot)
            {
               // Uses the slot-aware overload, so each slot gets its own colours. Slot 0 also gets
               // the breathing effect. Unlike GetClearProfilePackets, no profile GUID packet is
               // added here.
               List<byte[]> packets = BuildSettingResetPackets(this.Sensor, profileSlot);

               // Each slot is bracketed by lock and unlock, with the clear coming before its
               // default packets. The defaults are therefore written to the locked slot after it
               // has been emptied.
               resetPackets.Add(ProfileDevice.PacketLockProfile(profileSlot, true));
               // Empties the slot that was just locked, before its defaults are written.
               resetPackets.Add(ProfileDevice.PacketClearProfile());
               // Adds the slot's default settings between the clear and the unlock.
               resetPackets.AddRange(packets);
               // Closes the slot before the next loop pass locks another one.
               resetPackets.Add(ProfileDevice.PacketUnlockProfile());
            }
            // END_FOR

            resetPackets.Add(SaveDeviceValuesPacket());

            // Queued after the save values packet.
            resetPackets.Add(new byte[] { 0x04, 0x02 }); // Precision LED off.
            // The last packet in the batch.
            resetPackets.Add(new byte[] { 0x0D, 0x00 }); // Race sync off (and untie the precision LED).

            // Sends the whole batch in list order. The order is: scroll wheel packet, then lock,
            // clear, defaults and unlock for each slot, then save, then the two LED packets.
            upload.Upload("Reseting the mouse", resetPackets.ToArray(), WindowStartupLocation.CenterOwner);
        }

      //*****************************************************************************
      // Method:  GetClearProfilePackets
      //*****************************************************************************
      /// <summary>
      /// Build the clear profile packets
      /// </summary>
      /// <param name="sensor">the sensor type to build the packets for </param>
      /// <param name="profileSlot">The profile slot to greate the packets for</param>
      /// <returns>A list of packets to send to the device</returns>
      public override List<byte[]> GetClearProfilePackets(SupportedSensors sensor, byte profileSlot)
      {
         // Same sequence of settings as BuildSettingResetPackets, wrapped in lock and clear at the
         // start and unlock at the end. It adds a profile GUID packet, and its sensitivity packet
         // passes 100 where the other builder passes 50.
         List<byte[]> packets = new List<byte[]>();

         // Lock the profile slot.
         packets.Add(ProfileDevice.PacketLockProfile(profileSlot, true));

         // Clear the profile slot.
         packets.Add(ProfileDevice.PacketClearProfile());

         // Set guid.
         packets.Add(ProfileDevice.PacketSetProfileGuid(new Guid()));

         // Build dpi button default.
         FeatureMapping defFeatureMap = 
            new FeatureMapping(ButtonId.UnSelected);
         // Both reserved keys are left on no button.
         defFeatureMap.SetFeatureAssignment(ButtonId.DpiCycle, FeatureMapping.BUTTON_ID_DPI);
         // The DPI cycle and precision aim controls get fixed features. The two reserved keys are
         // pointed at UnSelected.
         defFeatureMap.SetFeatureAssignment(ButtonId.PrecisionAimButton, FeatureMapping.BUTTON_ID_SR);
         // Routes reserved key 1 to UnSelected, so no control triggers it.
         defFeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON1);
         // Routes reserved key 2 to UnSelected, so no control triggers it.
         defFeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON2);


         // Add dpi button default assignment.
         foreach (byte[] packet in defFeatureMap.Serialize())
         {
            // Each serialized feature packet gets the three-byte header 01 06 01 in front of it.
            // For example, a four-byte feature packet b0 b1 b2 b3 becomes the seven bytes 01 06 01
            // b0 b1 b2 b3.
            byte[] assignmentPacket = new byte[packet.Length + 0x03];
            // Header bytes are written before the copy loop, which starts at offset 3 and so does
            // not overwrite them.
            assignmentPacket[0x00] = 0x01;
            assignmentPacket[0x01] = 0x06;
            assignmentPacket[0x02] = 0x01;
            for (int index = 0; index < packet.Length; ++index)
            {
               // Shifts each payload byte by three positions to make room for the header.
               assignmentPacket[index + 0x03] = packet[index];
            }
            // One assignment packet is added for each packet that Serialize returns.
            packets.Add(assignmentPacket);
         }

         // Add angle snap default value.
         byte[] settingPacket = new byte[0x02];
         // Two-byte packet: the setting byte plus one byte that Serialize writes at offset 1.
         // Angle snap is written as off.
         settingPacket[0x00] = 0x17;
         AngleSnap.Serialize(ref settingPacket, 0x01, false);
         packets.Add(settingPacket);

         // add multiplier default value.
         settingPacket = new byte[0x02];
         // Two-byte packet whose multiplier byte at offset 1 is written with the value 1.
         settingPacket[0x00] = 0x1B;
         DpiMultiply.Serialize(ref settingPacket, 0x01, 1);
         packets.Add(settingPacket);

         // add dpi default value.
         DpiValues dpiValues = new DpiValues(50);
         // These three DpiValue entries match the defaults in CurrentValues.
         dpiValues.Add(new DpiValue(800, 800, true));
         dpiValues.Add(new DpiValue(1600, 1600, true));
         dpiValues.Add(new DpiValue(7200, 7200, true));
         // Sized from dpiValues.Size after all three entries are added, plus one byte for the 0x12
         // header.
         settingPacket = new byte[dpiValues.Size + 0x01];
         settingPacket[0x00] = 0x12;
         dpiValues.Serialize(ref settingPacket, 0x01);
         packets.Add(settingPacket);

         // add poll rate default value.
         settingPacket = new byte[0x03];
         // Three-byte packet: the header plus two bytes written by PollRate.Serialize starting at
         // offset 1.
         settingPacket[0x00] = 0x16;
         PollRate.Serialize(ref settingPacket, 0x01, PollRate.Hz.TEN_MS);
         packets.Add(settingPacket);

         // add sensitivity default value.
         settingPacket = new byte[0x06];
         // Six-byte packet: the header plus five bytes written by DpiValue.Serialize at offset 1.
         // Its third argument is 100 here and 50 in BuildSettingResetPackets.
         settingPacket[0x00] = 0x0F;
         new DpiValue(400, 400, true).Serialize(ref settingPacket, 0x01, 100);
         packets.Add(settingPacket);

         // Set the led colours
         ColourZones colours = new ColourZones();
         // Chooses three identical zone colours per slot. Slots 0 and 1 get red, slot 2 gets blue,
         // and slot 3 gets red plus blue. Any other slot adds no colour before serializing.
         switch (profileSlot)
         {
            case 0x00:
            case 0x01:
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               break;

            case 0x02:
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
               break;

            case 0x03:
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
               break;
         }
         // Sized after the zones are added, so the buffer fits whatever colours.Size reports for
         // the zones actually added.
         settingPacket = new byte[colours.Size + 0x01];
         settingPacket[0x00] = 0x19;
         colours.Serialize(ref settingPacket, 0x01);
         packets.Add(settingPacket);

         // Turn on Led effect on slot 0
         LedEffect effect = new LedEffect();
         // Only slot 0 breathes. Every other slot gets the same brightness and speed with no
         // effect.
         if (profileSlot == 0)
         {
            effect.CurrentEffectType = LedEffect.EffectType.Breathing;
         }
         else
         {
            effect.CurrentEffectType = LedEffect.EffectType.None;
         }
         effect.Brightness = 0x00FF;
         effect.Speed = 0x0FA0;
         // Five-byte packet: the 0xFE header plus four bytes written by effect.Serialize starting
         // at offset 1.
         settingPacket = new byte[0x05];
         settingPacket[0x00] = 0xFE;
         effect.Serialize(ref settingPacket, 0x01);
         packets.Add(settingPacket);


         // Unlock the profile slot.
         packets.Add(ProfileDevice.PacketUnlockProfile());

         // The list starts with the lock packet and ends with the unlock packet, and the caller
         // sends it in that order.
         return packets;

      }

      /// <summary>
      /// Raises PreviewOnSaveCommand first. Its handlers run to completion before SaveSettings is
      /// called, so any changes they make to the settings are included in the save. The save goes
      /// to the path of the profile document currently open.
      /// </summary>
      public void InvokeSaveProfile()
      {
         // Skipped when no handler is attached, and the save still runs.
         if (this.PreviewOnSaveCommand != null)
         {
            this.PreviewOnSaveCommand.Invoke(this, null);
         }
         // Writes to the path of the current profile document, read at the moment of saving.
         this.SaveSettings(ProfileDoc.Instance.Profile.Doc.Title.Path);
      }


      //*****************************************************************************
      /// <summary>
      /// Initialize the control.
      /// </summary>
      //*****************************************************************************
      public override void Initialize()
      {
         // Registers the handlers for rename, delete and new profile data. Uninitialize removes
         // the same handlers.
         ProfileEvents.EventsInstance.Events.ProfileRenamed.Register(this.Event_ProfileRenamed);
         ProfileEvents.EventsInstance.Events.Command_DeleteProfile.Register(this.Event_DeleteProfile);
         // Loads new profile data through this class's handler, which sets the fixed feature
         // assignments before calling the base handler.
         ProfileEvents.EventsInstance.Events.NewProfileData.Register(this.Event_Rat8NewProFileData);
         // The constructor has registered the save handler already; it is removed first so that
         // one save command saves once.
         ProfileEvents.EventsInstance.Events.Command_SaveProfile.Unregister(this.Event_SaveProfile);
         // Registers the save handler again after the Unregister above has removed the one added
         // by the constructor.
         ProfileEvents.EventsInstance.Events.Command_SaveProfile.Register(this.Event_SaveProfile);
      }

      //*****************************************************************************
      /// <summary>
      /// Un Initialize the control.
      /// </summary>
      //*****************************************************************************
      public override void Uninitialize()
      {
         // Each Unregister here matches a Register in Initialize, including the save handler.
         ProfileEvents.EventsInstance.Events.ProfileRenamed.Unregister(this.Event_ProfileRenamed);
         ProfileEvents.EventsInstance.Events.Command_DeleteProfile.Unregister(this.Event_DeleteProfile);
         ProfileEvents.EventsInstance.Events.NewProfileData.Unregister(this.Event_Rat8NewProFileData);
         // Removes the save handler as well, so a save command after this point no longer reaches
         // InvokeSaveProfile.
         ProfileEvents.EventsInstance.Events.Command_SaveProfile.Unregister(this.Event_SaveProfile);
      }

      //*****************************************************************************
      //  Method: GetInstalledSensor
      //*****************************************************************************
      /// <summary>
      /// Get the installed sensor
      /// </summary>
      /// <param name="device">The device that is installed</param>
      /// <returns>The sensor that is installed</returns>
      //*****************************************************************************
      protected override SupportedSensors GetInstalledSensor(ProfileDevice device)
        {
            // The device argument is not inspected. The result is always Rat, the sensor the
            // constructor registers.
            return RatProInterface.SupportedSensors.Rat;
        }

        //*****************************************************************************
        /// <summary>
        /// A list of reset packets
        /// </summary>
        /// <param name="ignore">The sensor type to build the packets for</param>
        /// <returns>A list of reset packets</returns>
        //*****************************************************************************
        protected override List<byte[]> BuildSettingResetPackets(SupportedSensors ignore)
        {
            // Delegates with slot 1. The packets it returns therefore carry red zones and no LED
            // effect, the same as slot 1 gets during a factory reset.
            return BuildSettingResetPackets(ignore, 0x01);
        }

        //*****************************************************************************
        /// <summary>
        /// A list of reset packets for the specific slot of a device
        /// </summary>
        /// <param name="ignore">The sensor type to build the packets for</param>
        /// <param name="profileSlot">The profile slot the reset packets will have</param>
        /// <returns>A list of reset packets</returns>
        //*****************************************************************************
        private List<byte[]> BuildSettingResetPackets(SupportedSensors ignore, byte profileSlot)
        {
           // Builds one slot's default settings without lock, clear, GUID or unlock packets.
           // ResetToFactoryDefaults adds the lock, clear and unlock around this list.
           List<byte[]> resetPackets = new List<byte[]>();

           // Build precision shot button default.
           FeatureMapping defFeatureMap = 
              new FeatureMapping(ButtonId.UnSelected);
            // The reserved keys are assigned first here, then the two fixed features. The
            // new-profile-data handler uses the same four assignments.
            defFeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON1);
            defFeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON2);
           // Gives the precision aim control the BUTTON_ID_SR feature.
           defFeatureMap.SetFeatureAssignment(ButtonId.PrecisionAimButton, FeatureMapping.BUTTON_ID_SR);
           // Gives the DPI cycle control the BUTTON_ID_DPI feature.
           defFeatureMap.SetFeatureAssignment(ButtonId.DpiCycle, FeatureMapping.BUTTON_ID_DPI);  

           // Add precision shot button default assignment.
           foreach (byte[] packet in defFeatureMap.Serialize())
           {
              // Same header layout as GetClearProfilePackets: 01 06 01 followed by the serialized
              // feature bytes.
              byte[] assignmentPacket = new byte[packet.Length + 0x03];
              assignmentPacket[0x00] = 0x01;
              assignmentPacket[0x01] = 0x06;
              assignmentPacket[0x02] = 0x01;
              // Copies the payload to start at offset 3, after the header.
              for (int index = 0; index < packet.Length; ++index)
              {
                 assignmentPacket[index + 0x03] = packet[index];
              }
              // One assignment packet is added for each packet that Serialize returns.
              resetPackets.Add(assignmentPacket);
           }

           // Add angle snap default value.
           byte[] settingPacket = new byte[0x02];
           // Two-byte packet with angle snap written as off.
           settingPacket[0x00] = 0x17;
           AngleSnap.Serialize(ref settingPacket, 0x01, false);
           resetPackets.Add(settingPacket);

           // add multiplier default value.
           settingPacket = new byte[0x02];
           // Two-byte packet with the multiplier written as 1.
           settingPacket[0x00] = 0x1B;
           DpiMultiply.Serialize(ref settingPacket, 0x01, 1);
           resetPackets.Add(settingPacket);

           // add dpi default value.
           DpiValues dpiValues = new DpiValues(50);
           dpiValues.Add(new DpiValue(800, 800, true));
           dpiValues.Add(new DpiValue(1600, 1600, true));
           dpiValues.Add(new DpiValue(7200, 7200, true));
           // Sized after the three entries are added: dpiValues.Size plus one byte for the header.
           settingPacket = new byte[dpiValues.Size + 0x01];
           settingPacket[0x00] = 0x12;
           dpiValues.Serialize(ref settingPacket, 0x01);
           resetPackets.Add(settingPacket);

           // add poll rate default value.
           settingPacket = new byte[0x03];
           // Three-byte packet holding the 0x16 header and the TEN_MS poll rate value.
           settingPacket[0x00] = 0x16;
           PollRate.Serialize(ref settingPacket, 0x01, PollRate.Hz.TEN_MS);
           resetPackets.Add(settingPacket);

           // add sensitivity default value.
           settingPacket = new byte[0x06];
           settingPacket[0x00] = 0x0F;
           // Sensitivity is 400 on both axes, with 50 as the third argument.
           // GetClearProfilePackets passes 100.
           new DpiValue(400, 400, true).Serialize(ref settingPacket, 0x01, 50);
           resetPackets.Add(settingPacket);


           // Set the led colours
           ColourZones colours = new ColourZones();
           // Same per-slot colour choice as GetClearProfilePackets. A slot above 3 adds no colour.
           switch (profileSlot)
           {
              case 0x00:
              case 0x01:
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
                 break;

              case 0x02:
                 colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
                 colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
                 colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
                 break;

              case 0x03:
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
                 colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
                 break;
           }
           // Sized from colours.Size after the zones are added, plus one byte for the 0x19 header.
           settingPacket = new byte[colours.Size + 0x01];
           settingPacket[0x00] = 0x19;
           colours.Serialize(ref settingPacket, 0x01);
           resetPackets.Add(settingPacket);

           // Turn on Led effect on slot 0
           LedEffect effect = new LedEffect();
           // Only slot 0 is given the breathing effect. Every other slot is set to no effect with
           // the same brightness and speed.
           if (profileSlot == 0)
           {
              effect.CurrentEffectType = LedEffect.EffectType.Breathing;
           }
           else
           {
              effect.CurrentEffectType = LedEffect.EffectType.None;
           }
           effect.Brightness = 0x00FF;
           effect.Speed = 0x0FA0;
           // Five-byte packet: the 0xFE header plus four bytes of effect data.
           settingPacket = new byte[0x05];
           settingPacket[0x00] = 0xFE;
           effect.Serialize(ref settingPacket, 0x01);
           resetPackets.Add(settingPacket);

           // The list holds the feature assignment packets first, then the angle snap, multiplier,
           // DPI, poll rate, sensitivity, colour and LED effect settings.
           return resetPackets;
        }

        //*****************************************************************************
        /// <summary>
        /// Handles new profile data for the device
        /// </summary>
        /// <param name="argument">The new profile data</param>
        //*****************************************************************************
        private void Event_Rat8NewProFileData(NewProfileDataArgs argument)
        {

         // The four fixed assignments are written into the shared FeatureMap before the base
         // handler processes the incoming profile data.
         this.m_sensorSettings.FeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON1);
         // Points reserved key 2 at UnSelected as well, so neither reserved key is bound to a
         // control.
         this.m_sensorSettings.FeatureMap.SetFeatureAssignment(ButtonId.UnSelected, FeatureMapping.KEY_ID_RESERVED_BUTTON2);
         // Gives the DPI cycle control the BUTTON_ID_DPI feature.
         this.m_sensorSettings.FeatureMap.SetFeatureAssignment(ButtonId.DpiCycle, FeatureMapping.BUTTON_ID_DPI);
         // Gives the precision aim control the BUTTON_ID_SR feature.
         this.m_sensorSettings.FeatureMap.SetFeatureAssignment(ButtonId.PrecisionAimButton, FeatureMapping.BUTTON_ID_SR);


         // call the old fashioned way of handling the packets until internal buttons are working
         base.Event_NewProFileData(argument);

         // Raise load complete event
         if (this.LoadSettingsCompleted != null)
         {
            // Raised only after the base handler returns, so listeners see the settings with the
            // loaded data already applied.
            LoadSettingsCompleted(this, null);
         }
        }

      //*****************************************************************************
      // Method:  Event_SaveProfile
      //*****************************************************************************
      /// <summary>
      /// Invoke the actual save profile command
      /// </summary>
      /// <param name="argument">Not used</param>
      //*****************************************************************************
      private void Event_SaveProfile(NoArgs argument)
      {
         // Handles the save command from ProfileEvents. It runs the same save path as a direct
         // call to InvokeSaveProfile.
         this.InvokeSaveProfile();
      }

      //*****************************************************************************
      // Method:  SetSnowWhite
      //*****************************************************************************
      /// <summary>
      /// Set the control to snow white
      /// </summary>
      //*****************************************************************************
      public void SetSnowWhite()
      {
         // Holds the packets that restore the current slot's own LED look. They are only sent
         // after the user confirms the dialog.
         List<byte[]> resetPackets = new List<byte[]>();
         // The slot is read once at the start. For a slot outside 0 to 3 no case matches, and the
         // restore list stays empty.
         int currentSlot = this.SelectedProfile;
         // Each case mirrors the slot defaults used by the reset builders: red with breathing for
         // 0, red with no effect for 1, blue with no effect for 2, and red plus blue with no effect
         // for 3.
         switch(currentSlot)
         {
            case 0:
            {
               ColourZones colours = new ColourZones();
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });

               // Colour packet layout: the 0x19 header, then the zones serialized from offset 1.
               byte[] packetBuffer = new byte[colours.Size + 1];
               packetBuffer[0] = 0x19;
               ColourZones.Serialize(ref packetBuffer, 1, colours);
               resetPackets.Add(packetBuffer);
               LedEffect effect = new LedEffect();
               effect.Brightness = 0x00FF;
               effect.Speed = 0x0FA0;
               effect.CurrentEffectType = LedEffect.EffectType.Breathing;

               // Effect packet layout: the 0xFE header, then four bytes of effect data.
               packetBuffer = new byte[5];
               packetBuffer[0] = 0xfe;
               LedEffect.Serialize(ref packetBuffer, 1, effect);
               resetPackets.Add(packetBuffer);
               break;
            }
            // Slot 1 keeps red zones but with no effect, unlike slot 0.
            case 1:
            {
               ColourZones colours = new ColourZones();
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x0000 });

               byte[] packetBuffer = new byte[colours.Size + 1];
               packetBuffer[0] = 0x19;
               ColourZones.Serialize(ref packetBuffer, 1, colours);
               resetPackets.Add(packetBuffer);

               LedEffect effect = new LedEffect();
               effect.Brightness = 0x00FF;
               effect.Speed = 0x0FA0;
               effect.CurrentEffectType = LedEffect.EffectType.None;

               packetBuffer = new byte[5];
               packetBuffer[0] = 0xfe;
               LedEffect.Serialize(ref packetBuffer, 1, effect);
               resetPackets.Add(packetBuffer);
               break;
            }
            // Slot 2 uses blue zones with no effect.
            case 2:
            {
               ColourZones colours = new ColourZones();
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x0000, G = 0x0000, B = 0x00FF });

               byte[] packetBuffer = new byte[colours.Size + 1];
               packetBuffer[0] = 0x19;
               ColourZones.Serialize(ref packetBuffer, 1, colours);
               resetPackets.Add(packetBuffer);

               LedEffect effect = new LedEffect();
               effect.Brightness = 0x00FF;
               effect.Speed = 0x0FA0;
               effect.CurrentEffectType = LedEffect.EffectType.None;

               packetBuffer = new byte[5];
               packetBuffer[0] = 0xfe;
               LedEffect.Serialize(ref packetBuffer, 1, effect);
               resetPackets.Add(packetBuffer);
               break;
            }
            // Slot 3 uses red plus blue zones with no effect.
            case 3:
            {
               ColourZones colours = new ColourZones();
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });
               colours.Add(new Colour() { R = 0x00FF, G = 0x0000, B = 0x00FF });

               byte[] packetBuffer = new byte[colours.Size + 1];
               packetBuffer[0] = 0x19;
               ColourZones.Serialize(ref packetBuffer, 1, colours);
               resetPackets.Add(packetBuffer);

               LedEffect effect = new LedEffect();
               effect.Brightness = 0x00FF;
               effect.Speed = 0x0FA0;
               effect.CurrentEffectType = LedEffect.EffectType.None;

               packetBuffer = new byte[5];
               packetBuffer[0] = 0xfe;
               LedEffect.Serialize(ref packetBuffer, 1, effect);
               resetPackets.Add(packetBuffer);
            }
               // This break sits after the case block's closing brace, so case 3 still ends here.
               break;
         }

         // The white test pattern is sent straight to the device without locking any profile slot.
         List<byte[]> directPackets = new List<byte[]>();
         ColourZones allcolours = new ColourZones();
         // All three zones are set to full red, green and blue, which gives white.
         allcolours.Add(new Colour() { R = 0x00FF, G = 0x00FF, B = 0x00FF });
         allcolours.Add(new Colour() { R = 0x00FF, G = 0x00FF, B = 0x00FF });
         allcolours.Add(new Colour() { R = 0x00FF, G = 0x00FF, B = 0x00FF });
         // No effect is applied, so the white stays steady during the test. Brightness and speed
         // are the same as in the defaults.
         LedEffect ledEffect = new LedEffect() { Brightness = 0x00FF, CurrentEffectType = LedEffect.EffectType.None, Speed = 0x0FA0 };

         byte[] colourBuffer = new byte[allcolours.Size + 1];
         colourBuffer[0] = 0x19;
         ColourZones.Serialize(ref colourBuffer, 1, allcolours);
         directPackets.Add(colourBuffer);

         byte[] effectBuffer = new byte[5];
         effectBuffer[0] = 0xfe;
         LedEffect.Serialize(ref effectBuffer, 1, ledEffect);
         directPackets.Add(effectBuffer);

         // Writes the white pattern before the dialog opens, so the LEDs are already white while
         // the user checks them.
         this.ProfileDevice.WriteAsync(directPackets.ToArray());


         Saitek.Branding.Mainstream.MessageBox mb = new Saitek.Branding.Mainstream.MessageBox()
         {
            OkVisibility = System.Windows.Visibility.Visible,
            CancelVisibility = System.Windows.Visibility.Collapsed,
            Title = "Snow White Test",
            Text = "Press OK when test is completed"
         };
         // The restore write only happens through the OK button, the only visible button.
         mb.OkClick += (sender, args) =>
            {
               // Sends the slot's own colour and effect packets built above. For an unknown slot
               // this writes an empty array.
               this.ProfileDevice.WriteAsync(resetPackets.ToArray());
            };

         // Blocks until the dialog closes. Closing it any way other than OK leaves the LEDs white.
         mb.ShowDialog();
      }

      //*****************************************************************************
      // Method:  InvokeResetSettings
      //*****************************************************************************
      /// <summary>
      /// Invoke the a control to update
      /// </summary>
      //*****************************************************************************
      public void InvokeResetSettings()
      {
         // Raising ResetSettings only notifies listeners. No packets are built or sent here.
         if (this.ResetSettings != null)
         {
            this.ResetSettings.Invoke(this, null);
         }
      }
   }
}
