/*
 * Describes slide-animation behaviours that XmlSerializer can read and write. The base class
 * carries the animation type, and each subclass copies its own fields through a chain of CopyTo
 * overrides. A set behaviour stores a property id and a value. It can become a property behaviour
 * that starts and ends at that value, or write the value straight into an ObjectState once its
 * delay has passed. Key points hold a time, a value and a formula, with the formula defaulting to
 * "$".
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation
{
    /// <summary>
    /// These attributes let XmlSerializer handle each listed subclass wherever a
    /// BehaviorInformation is expected.
    /// </summary>
    [XmlInclude(typeof(SetBehaviorInformation))]
    [XmlInclude(typeof(PropertyBehaviorInformation))]
    [XmlInclude(typeof(ColorBehaviorInformation))]
    [XmlInclude(typeof(ScaleBehaviorInformation))]
    [XmlInclude(typeof(RotationBehaviorInformation))]
    [XmlInclude(typeof(FilterBehaviorInformation))]
    [XmlInclude(typeof(MotionBehaviorInformation))]
    public abstract class BehaviorInformation : TimeInformation
    {
        public int AnimType { get; set; }
        public virtual BehaviorInformation TryConvertToPropertyBehavior()
        {
            return this;
        }
        protected override void CopyTo(TimeInformation dst)
        {
            // If the target isn't a BehaviorInformation, nothing is copied, not even the base
            // fields.
            if (dst is BehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as BehaviorInformation).AnimType = AnimType;
            }
        }
    }
    public class SetBehaviorInformation : BehaviorInformation
    {
        public int? Property { get; set; }
        public object Value { get; set; }
        public SetBehaviorInformation()
        {
            AnimType = (int)MsoAnimType.msoAnimTypeSet;
        }
        /// <summary>
        /// This constructor doesn't run the default one, so AnimType is taken from the source
        /// through the CopyTo chain.
        /// </summary>
        public SetBehaviorInformation(SetBehaviorInformation information)
        {
            information.CopyTo(this);
        }
        public override BehaviorInformation TryConvertToPropertyBehavior()
        {
            var result = new PropertyBehaviorInformation();
            CopyTo(this, result);
            result.Property = Property;
            // With an empty key point list and From equal to To, a Value of 0.5 yields a behaviour
            // that starts at 0.5 and ends at 0.5.
            result.KeyPoints = new System.Collections.Generic.List<KeyPointInformation>();
            result.From = Value;
            result.To = Value;
            return result;
        }
        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
        }

        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is SetBehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as SetBehaviorInformation).Property = Property;
                (dst as SetBehaviorInformation).Value = Value;
            }
        }

        public override object Clone()
        {
            return new SetBehaviorInformation(this);
        }
        public override void ToPreview(ObjectState objectState, float second)
        {
            // The value applies from the delay onward, so with a 1.5 second delay it applies at
            // second 1.5 but not at 1.4.
            if (second < Timing.Delay)
            {
                return;
            }
            // Property must be set, because reading Value on a null int? throws.
            switch ((MsoAnimProperty)Property.Value)
            {
                // The dynamic cast resolves at runtime, so the stored object must convert to the
                // type of the target member.
                case MsoAnimProperty.msoAnimX: objectState.X = (dynamic)Value; break;
                case MsoAnimProperty.msoAnimY: objectState.Y = (dynamic)Value; break;
                case MsoAnimProperty.msoAnimWidth: objectState.Width = (dynamic)Value; break;
                case MsoAnimProperty.msoAnimHeight: objectState.Height = (dynamic)Value; break;
                case MsoAnimProperty.msoAnimOpacity: objectState.Opacity = (dynamic)Value; break;
                case MsoAnimProperty.msoAnimRotation: objectState.Rotation = (dynamic)Value; break;
                // Only a value that converts to the int 1 makes the object visible, and any other
                // number hides it.
                case MsoAnimProperty.msoAnimVisibility: objectState.Visibility = (int)(dynamic)Value == 1; break;
                // Other properties leave the state unchanged.
                default:
                    break;
            }
        }
    }

    public class KeyPointInformation
    {
        public static KeyPointInformation DefaultLast { get; private set; }
        public static KeyPointInformation DefaultFirst { get; private set; }
        public string Note { get; set; }
        public double Time { get; set; }
        public object Value { get; set; } = string.Empty;
        public string Formula { get; set; } = "$";
        public KeyPointInformation() { }
        public KeyPointInformation(double time, object value, string formula)
        {
            // A null formula becomes "$", so this constructor never stores null.
            if (formula == null)
            {
                formula = "$";
            }
            Time = time;
            Value = value;
            Formula = formula;
        }
        /// <summary>
        /// Note is not copied.
        /// </summary>
        public KeyPointInformation(KeyPointInformation keyPointInformation)
        {
            Time = keyPointInformation.Time;
            Value = keyPointInformation.Value;
            Formula = keyPointInformation.Formula;
        }
        /// <summary>
        /// The value is stored as the string "0", not as a number.
        /// </summary>
        public KeyPointInformation(double time)
        {
            Time = time;
            Value = "0";
            Formula = "$";
        }
        static KeyPointInformation()
        {
            // These are single shared instances at time 0 and time 1, holding the string values
            // "0" and "1".
            DefaultFirst = new KeyPointInformation(0, "0", "$");
            DefaultLast = new KeyPointInformation(1, "1", "$");
        }
    }
}
