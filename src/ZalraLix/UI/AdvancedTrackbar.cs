/*
 * Edits a float through a trackbar and a text box, and can bind it to one property of another
 * object. Every change goes through UpdateValueWithoutRedundancyCheck, which clamps the value,
 * maps it linearly or logarithmically onto the trackbar's integer range and rewrites the text.
 * When processEvents is set, it also pushes the value to the binding and raises ValueChanged. The
 * Scroll handler converts the trackbar position back into FloatValue. Text is committed with
 * Return, or when the box, the control or a containing form is left or deactivated. processEvents
 * is cleared while the control reads from its binding, so loading a value does not echo back as a
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZalraLixShared.GenericUI;
using System.Reflection;

namespace ZalraLix.UI {
    /// <summary>
    /// Makes FloatValue the default target for WinForms data binding.
    /// </summary>
    [DefaultBindingPropertyAttribute("FloatValue")]
    public class AdvancedTrackbar : UserControl, IRefreshableControl{
        /// <summary>
        /// The constructor sets the trackbar to run from 0 to steps, and every value is mapped onto
        /// that integer range.
        /// </summary>
        private const int steps = 10000;
        private ScaleEnum scale;
        public ScaleEnum Scale
        {
            get { return this.scale; }
            set { this.scale = value; }
        }

        public string FormatString {
            get { return this.formatString; }
            set { this.formatString = value; }
        }

        [DefaultValue("")]
        public string AppendString {
            get; set;
        }

        /// <summary>
        /// Affects display only: the text shows value × multiplicator and typed text is divided by
        /// it, which is why zero is rejected. Example: multiplicator 100, value 0.25, DecimalPlaces
        /// 0 gives "25".
        /// </summary>
        [Description("For display in the UI, the value is multiplied with Multiplicator.")]
        public float TextboxMultiplicator {
            get { return this.multiplicator; }
            set {
                this.multiplicator = value;
                if (multiplicator == 0) {
                    throw new ArgumentOutOfRangeException("multiplicator");
                }
            }
        }

        /// <summary>
        /// Lets values above the larger of Minimum and Maximum through unclamped; the thumb still
        /// stops at the trackbar's end.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowExceedMaximum;
        
        /// <summary>
        /// Lets values below the smaller of Minimum and Maximum through unclamped.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowExceedMinimum;

        /// <summary>
        /// Whether a value may be typed into the text box; when false the box only shows the value.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowTextInput {
            get { return !this.textBox1.ReadOnly; }
            set { this.textBox1.ReadOnly = !value; }
        }


        /// <summary>
        /// NaN never compares equal, so the first FloatValue assignment always passes the early
        /// exit.
        /// </summary>
        private float floatValue = float.NaN;

        /// <summary>
        /// ChangeBindingTo and RecreateTheBinding clear this list before adding, so it holds at
        /// most one binding.
        /// </summary>
        private List<ObjectDataBinding> myDataBindings = new List<ObjectDataBinding>();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private string formatString = "";

        private float multiplicator = 1f;

        /// <summary>
        /// Set on trackbar mouse-down and cleared on mouse-up.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDraggingAndNotFinished { get; private set; }

        /// <summary>
        /// Handlers attach directly to the inner trackbar. They run after trackBar1_Scroll, which
        /// InitializeComponent subscribes first, so FloatValue is already updated when they run.
        /// </summary>
        public event EventHandler Scroll
        {
            add { trackBar1.Scroll += value; }
            remove { trackBar1.Scroll -= value; }
        }

        [Browsable(false)]
        public float FloatValue {
            get { return floatValue; }
            set {
                // early bail out when no change 
                if(value == floatValue) {
                    return;
                }
                UpdateValueWithoutRedundancyCheck(value);
            }
        }

        /// <summary>
        /// Bypasses the equality shortcut so that changes to bounds or decimals re-clamp and
        /// re-render even when the value itself is unchanged.
        /// </summary>
        private void UpdateValueWithoutRedundancyCheck(float value) {
            // Minimum may exceed Maximum to invert the slider; the clamps then test the opposite
            // ends. Example: Minimum 10, Maximum 0, value 12 becomes 10 unless AllowExceedMaximum
            // is set.
            if(minimum <= maximum) {
                if(value < minimum && !AllowExceedMinimum) {
                    value = minimum;
                }
                if (value > maximum && !AllowExceedMaximum) {
                    value = maximum;
                }
            } else {
                if (value > minimum && !AllowExceedMaximum) {
                    value = minimum;
                }
                if (value < maximum && !AllowExceedMinimum) {
                    value = maximum;
                }
            }
            this.floatValue = value;

            // The caller's processEvents is restored before deciding whether to notify, so a
            // caller that cleared it (UpdateFromBinding) suppresses OnChanged.
            var temp = processEvents;
            processEvents = false;
            int newValue;
            if(Scale == ScaleEnum.Linear) {
                // Example: Minimum 0, Maximum 100, value 25 gives 25 / 100 × 10000 = 2500.
                newValue = (int)(Math.Round((value - Minimum) / (Maximum - Minimum) * steps));
            } else {
                // try to make log scale behavior
                double min, max;
                // Using 0 for a bound near zero avoids Log(0); log-space 0 is the position of
                // value 1. Example: Minimum 0, Maximum 100 gives max ≈ 4.605 and step ≈ 0.00046,
                // so value 10 (ln ≈ 2.303) maps to 5000.
                if (Math.Abs(Minimum) < 0.01) {
                    min = 0.0;
                } else {
                    min = Math.Log(Minimum);
                }
                max = Math.Log(Maximum);

                double step = (max - min) / steps;

                double v;
                if(Math.Abs(value) < 0.01) {
                    v = 0.0;
                } else {
                    v = Math.Log(value);
                }

                newValue = (int)(Math.Round((v - min) / step));
            }
            // Values let through by AllowExceed*, or below 1 on a log scale, pin the thumb to an
            // end of the trackbar.
            if(newValue > trackBar1.Maximum) {
                newValue = trackBar1.Maximum;
            }
            if(newValue < trackBar1.Minimum) {
                newValue = trackBar1.Minimum;
            }
            this.trackBar1.Value = newValue;
            // An empty FormatString means fixed-point with DecimalPlaces digits. Example: 0.5 ×
            // 100 with 0 places gives "50". AppendString follows either format.
            if (formatString.Length == 0) {
                this.textBox1.Text = (value * TextboxMultiplicator).ToString("F" + decimalPlaces) + AppendString;
            } else {
                this.textBox1.Text = (value * TextboxMultiplicator).ToString(formatString) + AppendString;
            }
            this.processEvents = temp;
            if (processEvents) {
                OnChanged();
            }

        }

        /// <summary>
        /// The add and remove accessors use a compare-and-swap loop: they retry until the field
        /// still holds the delegate that was read, so concurrent subscriptions are not lost.
        /// </summary>
        private Action valueChanged;
        public event Action ValueChanged { 
            add {
                Action act, prev;
                do {
                    prev = valueChanged;
                    act = (Action)Delegate.Combine(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref valueChanged, act, prev) != prev);
            }
            remove {
                Action act, prev;
                do {
                    prev = valueChanged;
                    act = (Action)Delegate.Remove(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref valueChanged, act, prev) != prev);
            }
        }

        /// <summary>
        /// Raised from the trackbar's MouseDown; AfterDraggingEnd is raised from its MouseUp.
        /// </summary>
        private Action beforeDraggingStart;
        public event Action BeforeDraggingStart {
            add {
                Action act, prev;
                do {
                    prev = beforeDraggingStart;
                    act = (Action)Delegate.Combine(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref beforeDraggingStart, act, prev) != prev);
            }
            remove {
                Action act, prev;
                do {
                    prev = beforeDraggingStart;
                    act = (Action)Delegate.Remove(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref beforeDraggingStart, act, prev) != prev);
            }
        }

        private Action afterDraggingEnd;
        public event Action AfterDraggingEnd {
            add {
                Action act, prev;
                do {
                    prev = afterDraggingEnd;
                    act = (Action)Delegate.Combine(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref afterDraggingEnd, act, prev) != prev);
            }
            remove {
                Action act, prev;
                do {
                    prev = afterDraggingEnd;
                    act = (Action)Delegate.Remove(prev, value);
                } while (System.Threading.Interlocked.CompareExchange(ref afterDraggingEnd, act, prev) != prev);
            }
        }

        /// <summary>
        /// Writes only to bindings whose current value differs, then raises ValueChanged.
        /// </summary>
        private void OnChanged() {
            float val = this.FloatValue;
            foreach(var o in myDataBindings) {
                if(o.GetValue<float>() != val) {
                    o.SetValue(val);
                }
            }
            valueChanged.Fire();
        }

        /// <summary>
        /// Re-runs the full update with the current value after a setting changes.
        /// </summary>
        private void UpdateValues() {
            float value = this.FloatValue;
            UpdateValueWithoutRedundancyCheck(value);
        }

        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get { return this.decimalPlaces; }
            set
            {
                this.decimalPlaces = value;
                UpdateValues();
            }
        }
        private int decimalPlaces = 0;


        public float Minimum
        {
            get { return this.minimum; }
            set
            {
                this.minimum = value;
                // Equal bounds would divide by zero in the linear mapping, so a collision moves
                // Minimum 0.001 below Maximum. Example: Maximum 100 with Minimum set to 100 stores
                // 99.999.
                if(minimum == maximum) {
                    minimum = maximum - 0.001f;
                }
                UpdateValues();
            }
        }
        private float minimum = 0.0f;


        [DefaultValue(100)]
        public float Maximum
        {
            get { return this.maximum; }
            set
            {
                this.maximum = value;
                // Mirrors the Minimum setter: a collision moves Maximum 0.001 above Minimum.
                if (maximum == minimum) {
                    maximum = minimum + 0.001f;
                }
                UpdateValues();
            }
        }
        private float maximum = 100.0f;

        #region Designer-generated Variables
        private System.ComponentModel.IContainer components;
        private VisualStylesTrackbar trackBar1;
        private System.Windows.Forms.TextBox textBox1;
        #endregion

        /// <summary>
        /// When false, OnChanged, the Scroll handler and the commit on leave are all skipped.
        /// </summary>
        private bool processEvents = true;


        /// <summary>
        /// processEvents stays off during InitializeComponent. The trackbar range and a tick every
        /// tenth of it are set afterwards.
        /// </summary>
        public AdvancedTrackbar() {
            this.IsDraggingAndNotFinished = false;
            processEvents = false;
            // Transparent back colors are allowed only when visual styles are on; OnLoad then sets
            // BackColor to Transparent.
            bool isVisualStyle = Utility.IsVisualStylesEnabled();
            if(isVisualStyle) {
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            }
            InitializeComponent();
            processEvents = true;
            trackBar1.TickFrequency = 1000;
            trackBar1.Minimum = 0;
            trackBar1.Maximum = steps;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.BackColor = Color.Transparent;
        }

        protected override void OnParentChanged(EventArgs e) {
            base.OnParentChanged(e);
            UpdateBackColor();
        }
        protected override void OnParentBackColorChanged(EventArgs e) {
            base.OnParentBackColorChanged(e);
            UpdateBackColor();
        }
        /// <summary>
        /// Runs when the parent or its back color changes, so the trackbar re-runs its Init.
        /// </summary>
        private void UpdateBackColor() {
            trackBar1.Init();
        }

        protected override void OnBackColorChanged(EventArgs e) {
            base.OnBackColorChanged(e);
        }

        private void textBox1_TextChanged(object sender, EventArgs e) {

        }

        /// <summary>
        /// Inverse of the mapping in UpdateValueWithoutRedundancyCheck; the literal 10000 equals
        /// steps. Linear example: position 2500 on 0..100 gives 25. Log example: position 5000 on
        /// 0..100 gives e^2.303 ≈ 10.
        /// </summary>
        private void trackBar1_Scroll(object sender, EventArgs e) {
            if (processEvents) {
                // apply changes to bound properties
                if (Scale == ScaleEnum.Linear) {
                    FloatValue = ((float)trackBar1.Value) / 10000 * (Maximum - Minimum) + Minimum;
                } else {
                    double min, max;
                    if (Math.Abs(Minimum) < 0.01) {
                        min = 0.0;
                    } else {
                        min = Math.Log(Minimum);
                    }
                    max = Math.Log(Maximum);

                    double step = (max - min) / steps;

                    // With Minimum near zero, min is 0, so position 0 yields e^0 = 1.
                    FloatValue = (float)Math.Exp(min + step * trackBar1.Value);
                }
            }
        }

        /// <summary>
        /// Replaces any existing binding and loads the bound value without writing it back or
        /// raising ValueChanged.
        /// </summary>
        public virtual void ChangeBindingTo(object obj, PropertyInfo prop) {
            this.myDataBindings.Clear();
            myDataBindings.Add(new ObjectDataBinding(prop, obj));
            UpdateFromBinding();
        }
        public virtual void ChangeBindingTo(object obj, string property) {
            this.myDataBindings.Clear();
            myDataBindings.Add(new ObjectDataBinding(property, obj));
            UpdateFromBinding();
        }

        /// <summary>
        /// Call this if the object you bound the property to has changed, but newObj is semantically the same thing as before.
        /// </summary>
        public void RecreateTheBinding(object newObj) {
            // Requires an existing binding, since indexing an empty list throws. Keeps the old
            // PropertyName and swaps only the target object.
            var old = myDataBindings[0];
            this.myDataBindings.Clear();
            myDataBindings.Add(new ObjectDataBinding(old.PropertyName, newObj));
            UpdateFromBinding();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e) {
        }

        /// <summary>
        /// Does nothing when there is no binding. If the bound value equals the current one, the
        /// equality check skips the update. processEvents ends up true whatever it was before.
        /// </summary>
        public void UpdateFromBinding() {
            processEvents = false;
            if (myDataBindings.Count > 0) {
                FloatValue = myDataBindings[0].GetValue<float>();
            }
            processEvents = true;
        }



        private void textBox1_MouseDown(object sender, MouseEventArgs e) {
            // Selecting all on click lets typing replace the whole value.
            textBox1.SelectAll();
        }

        private void LeaveOrDeactivate(object sender, EventArgs e) {
            if (processEvents) {
                UpdateValueFromText();
            }
        }

        /// <summary>
        /// Strips AppendString, parses with the current culture and divides by the multiplicator.
        /// Example: "50%" with AppendString "%" and multiplicator 100 gives 0.5. Text that cannot
        /// be parsed leaves FloatValue and the typed text unchanged.
        /// </summary>
        private void UpdateValueFromText() {
            float val;
            string s = textBox1.Text;
            if (this.AppendString != null && AppendString.Length > 0) {
                s = s.Replace(AppendString, "");
            }
            bool validated = Single.TryParse(s, out val);
            if (validated) {
                FloatValue = val / this.TextboxMultiplicator;
            }
            textBox1.SelectAll();
        }


        private void textBox1_KeyPress(object sender, KeyPressEventArgs e) {
            // Return commits the typed value without leaving the box.
            if (e.KeyChar == (char)Keys.Return) {
                UpdateValueFromText();
            }
        }

        private void trackBar1_BackColorChanged(object sender, EventArgs e) {
        }

        private void AdvancedTrackbar_BackColorChanged(object sender, EventArgs e) {
        }

        private void AdvancedTrackbar_Leave(object sender, EventArgs e) {
        }

        /// <summary>
        /// Climbs through ParentForm links, hooking Leave on each container and Deactivate on
        /// forms, so switching away commits typed text.
        /// </summary>
        private void AdvancedTrackbar_Load(object sender, EventArgs e) {
            ContainerControl par = this;
            while(par != null) {
                par.Leave += LeaveOrDeactivate;
                if(par is Form) {
                    ((Form)par).Deactivate += LeaveOrDeactivate;
                }
                par = par.ParentForm;
            }
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e) {

        }

        /// <summary>
        /// IsDraggingAndNotFinished is set before handlers run, so they see the drag as started.
        /// </summary>
        private void trackBar1_MouseDown(object sender, MouseEventArgs e) {
            IsDraggingAndNotFinished = true;
            beforeDraggingStart.Fire();
        }

        private void trackBar1_MouseUp(object sender, MouseEventArgs e) {
            IsDraggingAndNotFinished = false;
            afterDraggingEnd.Fire();
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// MaxLength 6 limits typing only; text set from code may be longer.
        /// </summary>
        private void InitializeComponent() {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.trackBar1 = new ZalraLix.UI.VisualStylesTrackbar();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.AcceptsReturn = true;
            this.textBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.textBox1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox1.Location = new System.Drawing.Point(217, 9);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4);
            this.textBox1.MaxLength = 6;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(59, 20);
            this.textBox1.TabIndex = 2;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);
            this.textBox1.Leave += new System.EventHandler(this.LeaveOrDeactivate);
            this.textBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBox1_MouseDown);
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.trackBar1.AutoSize = false;
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar1.Location = new System.Drawing.Point(0, 0);
            this.trackBar1.Margin = new System.Windows.Forms.Padding(0);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(213, 43);
            this.trackBar1.TabIndex = 0;
            this.trackBar1.TabStop = false;
            this.trackBar1.TickFrequency = 1000;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            this.trackBar1.BackColorChanged += new System.EventHandler(this.trackBar1_BackColorChanged);
            this.trackBar1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseDown);
            this.trackBar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar1_MouseUp);
            // 
            // AdvancedTrackbar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.trackBar1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "AdvancedTrackbar";
            this.Size = new System.Drawing.Size(277, 43);
            this.Load += new System.EventHandler(this.AdvancedTrackbar_Load);
            this.BackColorChanged += new System.EventHandler(this.AdvancedTrackbar_BackColorChanged);
            this.Leave += new System.EventHandler(this.AdvancedTrackbar_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
