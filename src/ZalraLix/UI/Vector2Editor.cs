/*
 * Edits a Vector3 through three AdvancedTrackbar controls, mapping X, Y and Z to the three
 * trackbars; the Y trackbar is created hidden. The editor can be bound to a property on an object.
 * User changes are written back to that property and reported through AnyValueChangedByUser. A
 * Latch tells programmatic updates apart from user input: while Value is being set, ValueChanged
 * notifications cause no write-back. Each trackbar's drag start and drag end events are forwarded
 * as the editor's own events.
 */
using SlimDX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalraLixShared.GenericUI;
using ZalraLixShared;
using ZalraLix.UI;

namespace ZalraLix.UI
{
	public class Vector2Editor : UserControl, IImmutableEditControl, IRefreshableControl
	{
		public class ValueChangedArgs
		{
			private bool _userStillDragging;

			public bool UserStillDragging
			{
				get
				{
					return _userStillDragging;
				}
				set
				{
					_userStillDragging = value;
				}
			}

			public ValueChangedArgs(bool stilldrag)
			{
				UserStillDragging = stilldrag;
			}
		}
		/// <summary>
		/// Null until ChangeBindingTo is called; UpdateFromBinding and RecreateTheBinding read it
		/// without a null check.
		/// </summary>
		private ObjectDataBinding _beaterBinding;
		/// <summary>
		/// Held only while the Value setter runs, so trackbar changes during a programmatic update
		/// are not written back or reported.
		/// </summary>
		private Latch _dontTreatUpdateValueAsUserInteraction = new Latch();
		/// <summary>
		/// Holds all three trackbars, the hidden Y one included, so wiring and drag detection treat
		/// them alike.
		/// </summary>
		private readonly List<AdvancedTrackbar> AllDraggables_ = new List<AdvancedTrackbar>();
		private IContainer components;
		private AdvancedTrackbar advancedTrackbar_X;
		private AdvancedTrackbar advancedTrackbar_Z;
		private AdvancedTrackbar advancedTrackbar_Y;
		public Vector2Editor()
		{
			InitializeComponent();
			AllDraggables_.Add(this.advancedTrackbar_X);
			AllDraggables_.Add(this.advancedTrackbar_Z);
			AllDraggables_.Add(this.advancedTrackbar_Y);
			foreach (AdvancedTrackbar current in AllDraggables_)
			{
				current.ValueChanged += new Action(this.Fire_ValueChanged);
				current.BeforeDraggingStart += delegate
				{
					ExtensionMethodsShared.Fire(this.BeforeDraggingStart);
				};
				current.AfterDraggingEnd += delegate
				{
					ExtensionMethodsShared.Fire(this.AfterDraggingEnd);
				};
				// Lets values go beyond Minimum and Maximum; the bounds are set through Min and
				// Max.
				current.AllowExceedMinimum = true;
				current.AllowExceedMaximum = true;
			}
		}
		public event Action<ValueChangedArgs> AnyValueChangedByUser;
		public event Action BeforeDraggingStart;
		public event Action AfterDraggingEnd;
		public string AppendString
		{
			get
			{
				return this.advancedTrackbar_X.AppendString;
			}
			set
			{
				this.advancedTrackbar_X.AppendString = value;
				this.advancedTrackbar_Z.AppendString = value;
				this.advancedTrackbar_Y.AppendString = value;
			}
		}
		/// <summary>
		/// ORs the flag across all trackbars, so the result is true while any one of them is
		/// mid-drag.
		/// </summary>
		private bool AnyTrackbarIsDragging()
		{
			bool flag = false;
			foreach (AdvancedTrackbar current in AllDraggables_)
			{
				flag |= current.IsDraggingAndNotFinished;
			}
			return flag;
		}
		/// <summary>
		/// Writes the whole vector back to the binding, then raises the event with the current drag
		/// state. Listeners can use the drag flag to tell a live drag update from a finished
		/// change.
		/// </summary>
		private void Fire_ValueChanged()
		{
			if (this._beaterBinding != null && _dontTreatUpdateValueAsUserInteraction.IsFree)
			{
				this._beaterBinding.SetValue(this.Value);
				ExtensionMethodsShared.Fire<ValueChangedArgs>(this.AnyValueChangedByUser, new ValueChangedArgs(AnyTrackbarIsDragging()));
			}
		}
		public void ChangeBindingTo(object obj, string property)
		{
			this._beaterBinding = new ObjectDataBinding(property, obj);
			this.UpdateFromBinding();
		}
		/// <summary>
		/// Overload taking PropertyInfo; it likewise reloads the trackbars from the new binding
		/// right away.
		/// </summary>
		public void ChangeBindingTo(object obj, System.Reflection.PropertyInfo property)
		{
			this._beaterBinding = new ObjectDataBinding(property, obj);
			this.UpdateFromBinding();
		}
		public void UpdateFromBinding()
		{
			this.Value = this._beaterBinding.GetValue<Vector3>();
		}
		/// <summary>
		/// Keeps the current property name but binds it to a different object, then reloads the
		/// displayed value.
		/// </summary>
		public void RecreateTheBinding(object newObj)
		{
			this.ChangeBindingTo(newObj, this._beaterBinding.PropertyName);
		}
		/// <summary>
		/// Builds the vector from the X, Y and Z trackbars in that order; the setter writes each
		/// component under the latch token.
		/// </summary>
		public Vector3 Value
		{
			get
			{
				return new Vector3(this.advancedTrackbar_X.FloatValue, this.advancedTrackbar_Y.FloatValue, this.advancedTrackbar_Z.FloatValue);
			}
			set
			{
				using (_dontTreatUpdateValueAsUserInteraction.GetToken())
				{
					this.advancedTrackbar_X.FloatValue = value.X;
					this.advancedTrackbar_Y.FloatValue = value.Y;
					this.advancedTrackbar_Z.FloatValue = value.Z;
				}
			}
		}
		public Vector3 Min
		{
			get
			{
				return new Vector3(this.advancedTrackbar_X.Minimum, this.advancedTrackbar_Y.Minimum, this.advancedTrackbar_Z.Minimum);
			}
			set
			{
				this.advancedTrackbar_X.Minimum = value.X;
				this.advancedTrackbar_Y.Minimum = value.Y;
				this.advancedTrackbar_Z.Minimum = value.Z;
			}
		}
		public Vector3 Max
		{
			get
			{
				return new Vector3(this.advancedTrackbar_X.Maximum, this.advancedTrackbar_Y.Maximum, this.advancedTrackbar_Z.Maximum);
			}
			set
			{
				this.advancedTrackbar_X.Maximum = value.X;
				this.advancedTrackbar_Y.Maximum = value.Y;
				this.advancedTrackbar_Z.Maximum = value.Z;
			}
		}

        private void advancedTrackbar_X_Scroll(object sender, EventArgs e)
        {

        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.advancedTrackbar_Y = new AdvancedTrackbar();
			this.advancedTrackbar_Z = new AdvancedTrackbar();
			this.advancedTrackbar_X = new AdvancedTrackbar();
			this.SuspendLayout();
			this.advancedTrackbar_Y.AppendString = null;
			this.advancedTrackbar_Y.BackColor = Color.Transparent;
			this.advancedTrackbar_Y.FloatValue = 0f;
			this.advancedTrackbar_Y.FormatString = string.Empty;
			this.advancedTrackbar_Y.Location = new Point(19, 51);
			this.advancedTrackbar_Y.Margin = new Padding(4);
			this.advancedTrackbar_Y.Maximum = 100f;
			this.advancedTrackbar_Y.Minimum = 0f;
			this.advancedTrackbar_Y.Name = ResourceStrings.DecodeString(-412233452);
			this.advancedTrackbar_Y.Scale = ScaleEnum.Linear;
			this.advancedTrackbar_Y.Size = new Size(277, 43);
			this.advancedTrackbar_Y.TabIndex = 3;
			this.advancedTrackbar_Y.TextboxMultiplicator = 1f;
			this.advancedTrackbar_Y.Visible = false;
			this.advancedTrackbar_Z.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.advancedTrackbar_Z.AppendString = ResourceStrings.DecodeString(-412318404);
			this.advancedTrackbar_Z.BackColor = Color.Transparent;
			this.advancedTrackbar_Z.FloatValue = 0f;
			this.advancedTrackbar_Z.FormatString = string.Empty;
			this.advancedTrackbar_Z.Location = new Point(0, 40);
			this.advancedTrackbar_Z.Margin = new Padding(4);
			this.advancedTrackbar_Z.Maximum = 100f;
			this.advancedTrackbar_Z.Minimum = 0f;
			this.advancedTrackbar_Z.Name = ResourceStrings.DecodeString(-412233436);
			this.advancedTrackbar_Z.Scale = ScaleEnum.Linear;
			this.advancedTrackbar_Z.Size = new Size(209, 43);
			this.advancedTrackbar_Z.TabIndex = 2;
			this.advancedTrackbar_Z.TextboxMultiplicator = 1f;
			this.advancedTrackbar_X.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.advancedTrackbar_X.AppendString = ResourceStrings.DecodeString(-412318404);
			this.advancedTrackbar_X.BackColor = Color.Transparent;
			this.advancedTrackbar_X.FloatValue = 0f;
			this.advancedTrackbar_X.FormatString = string.Empty;
			this.advancedTrackbar_X.Location = new Point(0, 0);
			this.advancedTrackbar_X.Margin = new Padding(4);
			this.advancedTrackbar_X.Maximum = 100f;
			this.advancedTrackbar_X.Minimum = 0f;
			this.advancedTrackbar_X.Name = ResourceStrings.DecodeString(-412233420);
			this.advancedTrackbar_X.Scale = ScaleEnum.Linear;
			this.advancedTrackbar_X.Size = new Size(209, 43);
			this.advancedTrackbar_X.TabIndex = 0;
			this.advancedTrackbar_X.TextboxMultiplicator = 1f;
			this.advancedTrackbar_X.Scroll += new EventHandler(this.advancedTrackbar_X_Scroll);
			this.AutoScaleMode = AutoScaleMode.None;
			this.Controls.Add(this.advancedTrackbar_Y);
			this.Controls.Add(this.advancedTrackbar_Z);
			this.Controls.Add(this.advancedTrackbar_X);
			this.Name = ResourceStrings.DecodeString(-412233276);
			this.Size = new Size(209, 92);
			this.ResumeLayout(false);
		}
	}
}
