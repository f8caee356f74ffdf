//*****************************************************************************
// Stand-in for the host framework's Saitek.Devices.Sensors and
// Saitek.Devices.Settings: the sensor and LED settings and how each is written
// into a packet. 16-bit values are little-endian.
//*****************************************************************************
namespace Saitek.Devices.Sensors
{
   using System.Collections.Generic;

   /// <summary>
   /// Angle snap: one byte, 1 on and 0 off
   /// </summary>
   public static class AngleSnap
   {
      public static void Serialize(ref byte[] buffer, int offset, bool value)
      {
         buffer[offset] = (byte)(value ? 0x01 : 0x00);
      }
   }

   /// <summary>
   /// DPI multiplier: one byte
   /// </summary>
   public static class DpiMultiply
   {
      public static void Serialize(ref byte[] buffer, int offset, byte value)
      {
         buffer[offset] = value;
      }
   }

   /// <summary>
   /// Poll rate: two bytes
   /// </summary>
   public static class PollRate
   {
      public enum Hz : ushort
      {
         /// <summary>
         /// A poll every 10 ms
         /// </summary>
         TEN_MS = 100,
      }

      public static void Serialize(ref byte[] buffer, int offset, Hz value)
      {
         buffer[offset] = (byte)value;
         buffer[offset + 1] = (byte)((ushort)value >> 8);
      }
   }

   /// <summary>
   /// One DPI level: x / factor and y / factor as 16-bit values, then 1 when enabled
   /// </summary>
   public class DpiValue
   {
      public const int SIZE = 5;

      private readonly int m_x;
      private readonly int m_y;
      private readonly bool m_enabled;

      public DpiValue(int x, int y, bool enabled)
      {
         this.m_x = x;
         this.m_y = y;
         this.m_enabled = enabled;
      }

      public void Serialize(ref byte[] buffer, int offset, int factor)
      {
         int x = this.m_x / factor;
         int y = this.m_y / factor;
         buffer[offset] = (byte)x;
         buffer[offset + 1] = (byte)(x >> 8);
         buffer[offset + 2] = (byte)y;
         buffer[offset + 3] = (byte)(y >> 8);
         buffer[offset + 4] = (byte)(this.m_enabled ? 0x01 : 0x00);
      }
   }

   /// <summary>
   /// DPI levels, each written in turn with the one factor
   /// </summary>
   public class DpiValues : List<DpiValue>
   {
      private readonly int m_factor;

      public DpiValues(int factor)
      {
         this.m_factor = factor;
      }

      public int Size
      {
         get { return this.Count * DpiValue.SIZE; }
      }

      public void Serialize(ref byte[] buffer, int offset)
      {
         foreach (DpiValue value in this)
         {
            value.Serialize(ref buffer, offset, this.m_factor);
            offset += DpiValue.SIZE;
         }
      }
   }
}

namespace Saitek.Devices.Settings
{
   using System.Collections.Generic;
   using Saitek.Common;

   /// <summary>
   /// LED colour of each zone: three bytes a zone, R, G, B
   /// </summary>
   public class ColourZones : List<Colour>
   {
      private const int ZONE_SIZE = 3;

      public int Size
      {
         get { return this.Count * ZONE_SIZE; }
      }

      public static void Serialize(ref byte[] buffer, int offset, ColourZones value)
      {
         value.Serialize(ref buffer, offset);
      }

      public void Serialize(ref byte[] buffer, int offset)
      {
         foreach (Colour colour in this)
         {
            buffer[offset] = colour.R;
            buffer[offset + 1] = colour.G;
            buffer[offset + 2] = colour.B;
            offset += ZONE_SIZE;
         }
      }
   }

   /// <summary>
   /// LED effect: effect, brightness, then 16-bit speed
   /// </summary>
   public class LedEffect
   {
      public enum EffectType : byte
      {
         None = 0,
         Breathing = 1,
      }

      public EffectType CurrentEffectType { get; set; }

      public byte Brightness { get; set; }

      public ushort Speed { get; set; }

      public static void Serialize(ref byte[] buffer, int offset, LedEffect value)
      {
         value.Serialize(ref buffer, offset);
      }

      public void Serialize(ref byte[] buffer, int offset)
      {
         buffer[offset] = (byte)this.CurrentEffectType;
         buffer[offset + 1] = this.Brightness;
         buffer[offset + 2] = (byte)this.Speed;
         buffer[offset + 3] = (byte)(this.Speed >> 8);
      }
   }
}
