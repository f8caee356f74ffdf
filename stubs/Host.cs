//*****************************************************************************
// Stand-in for the parts of the profile-editing host program that the device
// interface reaches: its event bus, the open profile document, its dialog and
// its DPI view model. The dialog is no window: it uses the console.
//*****************************************************************************
namespace Saitek.ProfileEvents
{
   using System;
   using Saitek.CustomArgs;

   //*****************************************************************************
   /// <summary>
   /// One host event: its handlers are called in the order registered
   /// </summary>
   //*****************************************************************************
   public class ProfileEvent<T>
   {
      private Action<T> m_handlers;

      public void Register(Action<T> handler)
      {
         this.m_handlers += handler;
      }

      public void Unregister(Action<T> handler)
      {
         this.m_handlers -= handler;
      }

      /// <summary>
      /// Raised by the host
      /// </summary>
      public void Invoke(T argument)
      {
         if (this.m_handlers != null)
         {
            this.m_handlers.Invoke(argument);
         }
      }
   }

   //*****************************************************************************
   /// <summary>
   /// The host's profile events
   /// </summary>
   //*****************************************************************************
   public class ProfileEvents
   {
      public static readonly ProfileEvents EventsInstance = new ProfileEvents();

      public ProfileEventList Events { get; } = new ProfileEventList();

      public class ProfileEventList
      {
         public ProfileEvent<NoArgs> Command_SaveProfile { get; } = new ProfileEvent<NoArgs>();

         public ProfileEvent<NoArgs> ProfileRenamed { get; } = new ProfileEvent<NoArgs>();

         public ProfileEvent<NoArgs> Command_DeleteProfile { get; } = new ProfileEvent<NoArgs>();

         public ProfileEvent<NewProfileDataArgs> NewProfileData { get; } = new ProfileEvent<NewProfileDataArgs>();
      }
   }
}

namespace Saitek.ProfileEditorControl
{
   //*****************************************************************************
   /// <summary>
   /// The host's open profile document; the host sets its path
   /// </summary>
   //*****************************************************************************
   public class ProfileDoc
   {
      public static readonly ProfileDoc Instance = new ProfileDoc();

      public OpenProfile Profile { get; } = new OpenProfile();

      public class OpenProfile
      {
         public Document Doc { get; } = new Document();
      }

      public class Document
      {
         public DocumentTitle Title { get; } = new DocumentTitle();
      }

      public class DocumentTitle
      {
         public string Path { get; set; }
      }
   }
}

namespace Saitek.Branding.Mainstream
{
   using System;
   using System.Windows;

   //*****************************************************************************
   /// <summary>
   /// The host's dialog: writes its title and text, waits for Enter, then raises OkClick
   /// </summary>
   //*****************************************************************************
   public class MessageBox
   {
      public event EventHandler OkClick;

      public Visibility OkVisibility { get; set; }

      public Visibility CancelVisibility { get; set; }

      public string Title { get; set; }

      public string Text { get; set; }

      public void ShowDialog()
      {
         Console.WriteLine(this.Title);
         Console.WriteLine(this.Text);
         Console.ReadLine();
         if (this.OkClick != null)
         {
            this.OkClick.Invoke(this, EventArgs.Empty);
         }
      }
   }
}

namespace Saitek.Branding.Mainstream.Models.Device
{
   //*****************************************************************************
   /// <summary>
   /// A DPI preset as the host shows it
   /// </summary>
   //*****************************************************************************
   public class ObservableDpiValue
   {
      public ObservableDpiValue(int x, int y, bool enabled)
      {
         this.X = x;
         this.Y = y;
         this.Enabled = enabled;
      }

      public int X { get; private set; }

      public int Y { get; private set; }

      public bool Enabled { get; private set; }
   }
}
