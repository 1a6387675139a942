/*
 * User control that edits the cue selected in the timeline. It shows the one child editor that
 * matches the cue's type, or a message when there is nothing to edit. ChangeBindingTo stores the
 * choreography before it assigns the cue, because the Cue setter passes the choreography's fronts
 * to the front selector. Only an AutoSequence is subscribed to its Deleted and Changed events.
 * When that cue is deleted, the editor clears itself back to the prompt.
 */
using System.Windows.Forms;
using ZalraLix.Choreography_Data_Model;

namespace ZalraLix.UI
{
   public partial class CueEditor : UserControl
   {
      public CueEditor()

      {
         InitializeComponent();

         // Shows the initial prompt; the null branch does not touch currentChoreo, which is still
         // unset here.
         this.Cue = null;

         // Set the Title Text
         this.TitleText = "Edit Cue";
      }

      public string TitleText { get; private set; }

      Cue cue;
      Choreography currentChoreo;
      public void ChangeBindingTo(Cue cue, Choreography currentChoreo)
      {
         this.currentChoreo = currentChoreo;
         this.Cue = cue;
      }

      protected Cue Cue
      {
         set
         {
            //unregister events
            if (this.cue != null)
            {
               this.cue.Deleted -= this.cue_Deleted;
               this.cue.Changed -= this.cue_Changed;
            }
            // Handlers are detached from the old cue first, so a later deletion of the old cue no
            // longer clears this editor.
            this.cue = value;


            // Visibility is first set from the type alone, and the branches below show or hide
            // panels again for the chosen case.
            frontSelectionBox1.Visible = frontLabel.Visible = this.cue is Choreography_Data_Model.IFrontElement;
            singleFireworkEditor1.Visible = this.cue is FireworkCue;
            singleCamEditor1.Visible = this.cue is CameraMove;
            musicCueEditor1.Visible = this.cue is MusicCue;
            if (value == null)
            {
               this.label1.Visible = true;
               this.autoSequenceEditor1.Visible = false;
               this.label1.Text = "Please click on something in the timeline.";
               TitleText = "Properties";
            }
            else
            {
               // Set the Title Text
               TitleText = "Properties";


               // CanEdit accepts exactly AutoSequence, MusicCue, FireworkCue and CameraMove; any
               // other cue gets the "Nothing to edit." text.
               if (CanEdit(value))
               {
                  this.label1.Visible = false;
                  this.autoSequenceEditor1.Visible =
                     this.musicCueEditor1.Visible =
                     this.label1.Visible =
                     false;

                  var front = this.cue as ZalraLix.Choreography_Data_Model.IFrontElement;
                  frontSelectionBox1.Visible = frontLabel.Visible = front != null;
                  // Needs currentChoreo, which ChangeBindingTo sets before it assigns the cue.
                  if (front != null)
                  { frontSelectionBox1.ChangeBindingTo(front, currentChoreo.Fronts); }

                  if (this.cue is AutoSequence)
                  {
                     //register events
                     if (this.cue != null)
                     {
                        this.cue.Deleted += this.cue_Deleted;
                        this.cue.Changed += this.cue_Changed;
                     }
                     cue_Changed();

                     autoSequenceEditor1.SetSequence((AutoSequence)value);
                     autoSequenceEditor1.Visible = true;
                  }
                  else if (this.cue is MusicCue)
                  {
                     cue_Changed();
                     musicCueEditor1.Cue = (MusicCue)value;
                     musicCueEditor1.Visible = true;
                  }
                  else if (this.cue is FireworkCue)
                  {
                     singleFireworkEditor1.ChangeBindingTo((this.cue as FireworkCue));
                  }
                  else if(this.cue is CameraMove)
                  {
                     this.singleCamEditor1.ChangeBindingTo(cue, "End");
                  }
               }
               else
               {
                  this.label1.Visible = true;
                  this.autoSequenceEditor1.Visible = false;
                  this.label1.Text = "Nothing to edit.";
               }
            }


         }
      }

      internal bool CanEdit(Cue cue)
      {
         if (cue is AutoSequence ||
             cue is MusicCue ||
             cue is FireworkCue ||
             cue is CameraMove)
         {
            return true;
         }
         return false;
      }

      private void cue_Changed()
      {

      }

      /// <summary>
      /// Setting Cue to null runs the setter, which detaches these handlers and shows the prompt
      /// again.
      /// </summary>
      private void cue_Deleted()
      {
         this.Cue = null;
      }
   }
}
