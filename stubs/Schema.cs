//*****************************************************************************
// Stand-in for the host framework's SaiNode.Schema.SD and Saitek.Serialization:
// the roles and directions of a control assignment.
//*****************************************************************************
namespace SaiNode.Schema.SD
{
   /// <summary>
   /// How a control is used
   /// </summary>
   public static class PersistRole
   {
      public enum EnumRoleType
      {
         pressed,
         wheel,
      }
   }

   /// <summary>
   /// Direction of an axis
   /// </summary>
   public static class Directional
   {
      public enum AxisDirection
      {
         forwards,
         backwards,
      }
   }
}

namespace Saitek.Serialization
{
   using SaiNode.Schema.SD;

   //*****************************************************************************
   /// <summary>
   /// One control of the device: its id, usage page, role and, for the wheel, direction
   /// </summary>
   //*****************************************************************************
   public class ControlAssignment
   {
      public ControlAssignment(int controlId, int usagePage, PersistRole.EnumRoleType role)
      {
         this.ControlId = controlId;
         this.UsagePage = usagePage;
         this.Role = role;
      }

      public ControlAssignment(int controlId, int usagePage, PersistRole.EnumRoleType role,
                               Directional.AxisDirection direction)
         : this(controlId, usagePage, role)
      {
         this.Direction = direction;
      }

      public int ControlId { get; private set; }

      public int UsagePage { get; private set; }

      public PersistRole.EnumRoleType Role { get; private set; }

      /// <summary>
      /// Set for wheel controls only
      /// </summary>
      public Directional.AxisDirection? Direction { get; private set; }
   }
}
