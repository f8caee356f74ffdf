//*****************************************************************************
// Stand-in for the host framework's Saitek.RATPro.RatProInterface, the base of a
// mouse's device interface: the members the device interface calls, and the
// profile event handlers it registers.
//*****************************************************************************
namespace Saitek.RATPro
{
   using System;
   using System.Collections.Generic;
   using System.Xml.Linq;
   using Saitek.CustomArgs;
   using Saitek.Devices;
   using Saitek.Interfaces;
   using Saitek.ProfileEditorControl;
   using Saitek.Serialization;

   //*****************************************************************************
   /// <summary>
   /// Device interface base class
   /// </summary>
   //*****************************************************************************
   public abstract class RatProInterface
   {
      #region Private Fields
      private const byte COMMAND_SAVE_DEVICE_VALUES = 0x0C;
      private readonly List<SupportedSensors> m_supportedSensors = new List<SupportedSensors>();
      #endregion

      #region Public Enums
      public enum SupportedSensors
      {
         Rat,
      }
      #endregion

      //*****************************************************************************
      //  Constructor: RatProInterface
      //*****************************************************************************
      protected RatProInterface(int profileSlotCount, int programmableSectionCount,
                                Guid alias, Guid bAlias)
      {
         this.ProfileSlotCount = profileSlotCount;
         this.ProgrammableSectionCount = programmableSectionCount;
         this.Alias = alias;
         this.BAlias = bAlias;
      }

      public int ProfileSlotCount { get; private set; }

      public int ProgrammableSectionCount { get; private set; }

      public Guid Alias { get; private set; }

      public Guid BAlias { get; private set; }

      public SupportedSensors Sensor { get; protected set; }

      public bool IsDeviceLockingEnabled { get; protected set; }

      /// <summary>
      /// The device's controls, keyed by button id
      /// </summary>
      public Dictionary<int, ControlAssignment> ControlAssignments { get; protected set; }

      /// <summary>
      /// The profile slot the host has selected
      /// </summary>
      public int SelectedProfile { get; set; }

      /// <summary>
      /// The connected device, handed in by the host
      /// </summary>
      public ProfileDevice ProfileDevice { get; set; }

      public abstract string XmlRootTag { get; }

      public abstract ISensorSettings GetSensorSettings(SupportedSensors sensor);

      public abstract bool IsDeviceValid(Device value);

      public abstract void ResetToFactoryDefaults();

      public abstract List<byte[]> GetClearProfilePackets(SupportedSensors sensor, byte profileSlot);

      public abstract void Initialize();

      public abstract void Uninitialize();

      protected abstract SupportedSensors GetInstalledSensor(ProfileDevice device);

      protected abstract List<byte[]> BuildSettingResetPackets(SupportedSensors sensor);

      //*****************************************************************************
      /// <summary>
      /// Ends what Initialize began
      /// </summary>
      //*****************************************************************************
      public void Dispose()
      {
         this.Uninitialize();
      }

      protected void AddSupportedSensor(SupportedSensors sensor)
      {
         this.m_supportedSensors.Add(sensor);
      }

      //*****************************************************************************
      /// <summary>
      /// Write one packet to the device
      /// </summary>
      /// <returns>0 when written, 1 when there is no device</returns>
      //*****************************************************************************
      protected int SendDataToDevice(ProfileDevice device, byte[] packet)
      {
         if (device == null)
         {
            return 1;
         }
         device.WriteAsync(new byte[][] { packet });
         return 0;
      }

      protected void SendSaveToDevice(ProfileDevice device)
      {
         this.SendDataToDevice(device, this.SaveDeviceValuesPacket());
      }

      /// <summary>
      /// Tells the device to keep the values it has been sent
      /// </summary>
      protected byte[] SaveDeviceValuesPacket()
      {
         return new byte[] { COMMAND_SAVE_DEVICE_VALUES };
      }

      //*****************************************************************************
      /// <summary>
      /// Write the settings as XML: one element for each control assignment
      /// </summary>
      //*****************************************************************************
      public void SaveSettings(string path)
      {
         XElement root = new XElement(this.XmlRootTag);
         foreach (KeyValuePair<int, ControlAssignment> entry in this.ControlAssignments)
         {
            root.Add(new XElement("ControlAssignment",
               new XAttribute("Button", entry.Key),
               new XAttribute("ControlId", entry.Value.ControlId),
               new XAttribute("UsagePage", entry.Value.UsagePage),
               new XAttribute("Role", entry.Value.Role),
               entry.Value.Direction == null ? null : new XAttribute("Direction", entry.Value.Direction)));
         }
         new XDocument(root).Save(path);
      }

      //*****************************************************************************
      /// <summary>
      /// Write new profile data to the selected slot, locked around it when locking is enabled
      /// </summary>
      //*****************************************************************************
      protected void Event_NewProFileData(NewProfileDataArgs argument)
      {
         List<byte[]> packets = new List<byte[]>();
         if (this.IsDeviceLockingEnabled)
         {
            packets.Add(ProfileDevice.PacketLockProfile((byte)this.SelectedProfile, true));
         }
         packets.AddRange(argument.Packets);
         if (this.IsDeviceLockingEnabled)
         {
            packets.Add(ProfileDevice.PacketUnlockProfile());
         }
         this.ProfileDevice.WriteAsync(packets.ToArray());
      }

      /// <summary>
      /// Clear the selected slot on the device
      /// </summary>
      protected void Event_DeleteProfile(NoArgs argument)
      {
         this.ProfileDevice.WriteAsync(
            this.GetClearProfilePackets(this.Sensor, (byte)this.SelectedProfile).ToArray());
      }

      /// <summary>
      /// Save the settings under the profile document's new path
      /// </summary>
      protected void Event_ProfileRenamed(NoArgs argument)
      {
         this.SaveSettings(ProfileDoc.Instance.Profile.Doc.Title.Path);
      }
   }
}
