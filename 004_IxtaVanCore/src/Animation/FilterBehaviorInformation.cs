/*
 * Describes a filter animation by its main and sub filter codes and a Reveal flag, and can turn a
 * fade filter into a property behavior with the same timing. Reversing toggles Reveal instead of
 * swapping values, and previewing leaves the object state unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.Animation
{
    public class FilterBehaviorInformation : BehaviorInformation
    {
        /// <summary>
        /// 主底片式
        /// </summary>
        public int? MainFilter { get; set; }

        /// <summary>
        /// 副底片式
        /// </summary>
        public int? SubFilter { get; set; }

        /// <summary>
        /// 内出外出
        /// </summary>
        public int? Reveal { get; set; }


        public FilterBehaviorInformation()
        {
            AnimType = (int)Microsoft.Office.Interop.PowerPoint.MsoAnimType.msoAnimTypeFilter;
        }

        /// <summary>
        /// Only a fade main filter converts; any other filter returns this same instance, not a
        /// copy, so the caller may get back the object it called on.
        /// </summary>
        public override BehaviorInformation TryConvertToPropertyBehavior()
        {
            if (MainFilter == (int)Microsoft.Office.Interop.PowerPoint.MsoAnimFilterEffectType.msoAnimFilterEffectTypeFade)
            {
                var information = new PropertyBehaviorInformation();
                TimeInformation.CopyTo(this, information);
                information.Property = 8;
                information.KeyPoints = new List<KeyPointInformation>();
                // Reveal -1 maps to a property animation from 0 to 1; Reveal 0, any other value
                // and null all map to one from 1 to 0.
                if (Reveal == -1)
                {
                    information.From = 0;
                    information.To = 1;
                }
                else
                {
                    information.To = 0;
                    information.From = 1;
                }
                return information;
            }
            else
            {
                return this;
            }
        }

        public FilterBehaviorInformation(FilterBehaviorInformation information)
        {
            information.CopyTo(this);
        }

        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
            // Null becomes -1, -1 becomes 0 and any other value becomes -1, so reversing twice
            // from null ends at 0 rather than null.
            if (!Reveal.HasValue)
            {
                Reveal = -1;
            }
            else
            {
                if (Reveal.Value == -1)
                {
                    Reveal = 0;
                }
                else
                {
                    Reveal = -1;
                }
            }
        }

        /// <summary>
        /// Copies only when the target is a FilterBehaviorInformation; any other target is left
        /// unchanged, including its base data.
        /// </summary>
        protected override void CopyTo(TimeInformation dst)
        {
            if (dst is FilterBehaviorInformation)
            {
                base.CopyTo(dst);
                (dst as FilterBehaviorInformation).MainFilter = MainFilter;
                (dst as FilterBehaviorInformation).SubFilter = SubFilter;
                (dst as FilterBehaviorInformation).Reveal = Reveal;
            }
        }

        public override object Clone()
        {
            FilterBehaviorInformation information = new FilterBehaviorInformation(this);
            return information;
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
        }
    }
}
