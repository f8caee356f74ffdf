//*****************************************************************************
// Stand-in for the host framework's Saitek.Devices: a USB device as the host
// finds it, and the mouse itself, which keeps every packet written to it so the
// host can read them back. No real hardware is reached.
//*****************************************************************************
namespace Saitek.Devices
{
   using System;
   using System.Collections.Generic;
   using System.Windows;
   using Saitek.RATPro;

   //*****************************************************************************
   /// <summary>
   /// A USB device: vendor, product and interface number
   /// </summary>
   //*****************************************************************************
   public class Device
   {
      public int Vid { get; set; }

      public int Pid { get; set; }

      public int Interface { get; set; }
   }

   //*****************************************************************************
   /// <summary>
   /// The connected mouse
   /// </summary>
   //*****************************************************************************
   public class ProfileDevice
   {
      #region Private Fields
      private const byte COMMAND_LOCK_PROFILE = 0x08;
      private const byte COMMAND_CLEAR_PROFILE = 0x09;
      private const byte COMMAND_SET_PROFILE_GUID = 0x0A;
      private const byte COMMAND_UNLOCK_PROFILE = 0x0B;
      #endregion

      /// <summary>
      /// Every packet written to the device, in the order written
      /// </summary>
      public List<byte[]> Packets { get; } = new List<byte[]>();

      /// <summary>
      /// Lock (or release) a profile slot: command, slot, 1 to lock or 0
      /// </summary>
      public static byte[] PacketLockProfile(byte profileSlot, bool lockProfile)
      {
         return new byte[] { COMMAND_LOCK_PROFILE, profileSlot, (byte)(lockProfile ? 0x01 : 0x00) };
      }

      /// <summary>
      /// Clear the locked profile slot
      /// </summary>
      public static byte[] PacketClearProfile()
      {
         return new byte[] { COMMAND_CLEAR_PROFILE };
      }

      /// <summary>
      /// Set the locked profile slot's guid: command, then the 16 guid bytes
      /// </summary>
      public static byte[] PacketSetProfileGuid(Guid guid)
      {
         byte[] packet = new byte[17];
         packet[0] = COMMAND_SET_PROFILE_GUID;
         guid.ToByteArray().CopyTo(packet, 1);
         return packet;
      }

      /// <summary>
      /// Unlock the locked profile slot
      /// </summary>
      public static byte[] PacketUnlockProfile()
      {
         return new byte[] { COMMAND_UNLOCK_PROFILE };
      }

      /// <summary>
      /// Write the packets to the device in order
      /// </summary>
      public void WriteAsync(byte[][] packets)
      {
         this.Packets.AddRange(packets);
      }
   }

   //*****************************************************************************
   /// <summary>
   /// Uploads a set of packets to a device. The host shows a progress window; this
   /// stand-in shows none.
   /// </summary>
   //*****************************************************************************
   public class UploadToDevice
   {
      private readonly ProfileDevice m_device;

      public UploadToDevice(RatProInterface deviceInterface, ProfileDevice device)
      {
         this.m_device = device;
      }

      public void Upload(string title, byte[][] packets, WindowStartupLocation location)
      {
         this.m_device.WriteAsync(packets);
      }
   }
}
