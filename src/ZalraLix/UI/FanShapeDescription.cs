/*
 * Describes how a queue of particles fans out. Process gives each particle a FanAngle from Shape,
 * Angle, ShotsPerSweep and its position in the queue. Setting Shape raises PropertyChanged, and
 * choosing W_Shape sets ShotsPerSweep to 3. The defaults are no shape, 5 shots and 40 degrees
 * stored in radians.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using SlimEngine;
using ZalraLix.UI;
using MiscUtil.Collections;
using System.Collections;

namespace ZalraLix.UI
{
    public class FanShapeDescription : INotifyPropertyChanged
    {
        public FanShapeDescription()
        {
            Shape = ShapeEnum.None;
            ShotsPerSweep = 5;
            Angle = MyMath.DegreeToRad(40);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChanged(string name)
        {
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
        ShapeEnum shape;
        [EnumEditor, DisplayName("")]
        public ShapeEnum Shape { 
            get { return shape; }
            set { 
                if (shape != value) {
                    shape = value;
                    RaisePropertyChanged("Shape");
                    // ShotsPerSweep is reset only when Shape actually changes to W_Shape.
                    if (shape == ShapeEnum.W_Shape) ShotsPerSweep = 3;
                }
            }
        }
        [EnableOnValueMatch("Shape", ShapeEnum.Z_Shape), Priority(10), LocDisplayName("Shots_per_Sweep")]
        public int ShotsPerSweep { get; set; }
        [LocDisplayName("Start Angle"), Priority(20)]
        public float Angle { get; set; }
        


        public enum ShapeEnum
        {
            None,
            Z_Shape,
            W_Shape
        }

        internal Queue<Particle> Process(Queue<Particle> queue)
        {
            Queue<Particle> result = new Queue<Particle>();

            if (Shape == ShapeEnum.Z_Shape)
            {
                int i = 0;
                foreach (Particle len in queue)
                {
                    Particle len1 = len;
                    // num is the fraction through the current sweep, and num1 flips between -1 and
                    // +1 on alternate sweeps. With 5 shots, i=0 gives -Angle and i=4 gives
                    // 0.6·Angle, while i=5 starts the next sweep at +Angle. A ShotsPerSweep of
                    // zero makes the modulo throw DivideByZeroException.
                    float num = (float)(i % this.ShotsPerSweep) / (float)this.ShotsPerSweep;
                    int num1 = ((int)Math.Floor((double)((float)i / (float)this.ShotsPerSweep))) % 2 * 2 - 1;
                    len1.FanAngle = (float)num1 * (this.Angle - num * this.Angle * 2f);
                    result.Enqueue(len1);
                    i = checked(i + 1);
                }
            }
            else if (Shape == ShapeEnum.W_Shape)
            {
                foreach(MiscUtil.Collections.SmartEnumerable<Particle>.Entry entry in queue.ToSmartEnumerable())
                {
                    Particle len2 = entry.Value;
                    // Index % 3 - 1 cycles through -1, 0 and 1, so the angles repeat -Angle, 0,
                    // +Angle. ShotsPerSweep plays no part here.
                    len2.FanAngle = checked(entry.Index % 3 - 1) * this.Angle;
                    result.Enqueue(len2);
                }
            }
            else if (Shape == ShapeEnum.None)
                result = queue;

            return result;
        }
    }

}
