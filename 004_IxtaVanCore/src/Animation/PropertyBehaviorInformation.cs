/*
 * Describes a property animation that can be copied, reversed and previewed on an ObjectState.
 * ToPreview is the entry point. Once the delay has passed, it uses plain From-to-To interpolation
 * when there are no key points, and key point evaluation through FormulaBuilder otherwise. It then
 * writes the number into the state member chosen by Property. Reverse mirrors the key points in
 * time and swaps From and To, so a reversed preview runs the other way. Any formula evaluation
 * error makes the preview value 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Office.Interop.PowerPoint;
using Lorroro.Expression;

namespace IxtaVan.Core.Animation
{
    public class PropertyBehaviorInformation : BehaviorInformation
    {
        /// <summary>
        /// Holds an MsoAnimProperty value that ToPreviewSetObjectStateValue casts to pick its
        /// target, and a null value fails that cast.
        /// </summary>
        public int? Property { get; set; }
        /// <summary>
        /// Typed dynamic, so the subtraction in ToPreviewNoKeyPoints is resolved at run time, and
        /// From and To must hold numbers for it to yield a double.
        /// </summary>
        public dynamic From { get; set; }
        public dynamic To { get; set; }
        /// <summary>
        /// Each point's Time is a 0–1 fraction of the duration, its Value is evaluated as an
        /// expression, and its Formula transforms the interpolated value.
        /// </summary>
        [XmlArray]
        public List<KeyPointInformation> KeyPoints { get; set; }

        public PropertyBehaviorInformation()
            : base()
        {
            this.AnimType = (int)MsoAnimType.msoAnimTypeProperty;
        }

        public PropertyBehaviorInformation(PropertyBehaviorInformation information)
        {
            // Fills this new instance by running the source's CopyTo onto it; a source without
            // key points gives a copy with an empty list, which previews the same way.
            information.CopyTo(this);
        }

        protected override void CopyTo(TimeInformation dst)
        {
            // A destination of another type is left untouched. Base fields are copied first, then
            // the key points are rebuilt as new KeyPointInformation objects, so the copy's points
            // can be changed without touching the source's.
            if (dst is PropertyBehaviorInformation)
            {
                base.CopyTo(dst);
                ((PropertyBehaviorInformation)dst).Property = this.Property;
                ((PropertyBehaviorInformation)dst).From = this.From;
                ((PropertyBehaviorInformation)dst).To = this.To;

                ((PropertyBehaviorInformation)dst).KeyPoints = new List<KeyPointInformation>();
                foreach (KeyPointInformation point in this.KeyPoints ?? new List<KeyPointInformation>())
                {
                    ((PropertyBehaviorInformation)dst).KeyPoints.Add(new KeyPointInformation(point));
                }
            }
        }
        public override void Reverse(float totalDuration)
        {
            base.Reverse(totalDuration);
            // Example: times 0, 0.3 and 1 become 1, 0.7 and 0, and after the list is reversed 0,
            // 0.7 and 1, ascending again for the search in ToPreviewKeyPoints.
            this.ReverseKeyPoints();
            // Swapping From and To makes the interpolation without key points run from the old end
            // back to the old start.
            dynamic dummy = this.From;
            this.From = this.To;
            this.To = dummy;
        }
        private void ReverseKeyPoints()
        {
            if (this.KeyPoints == null) return;
            foreach (var k in this.KeyPoints)
            {
                k.Time = 1.0d - k.Time;
            }
            this.KeyPoints.Reverse();
            // Each point except the last takes the formula of the point that now follows it, and
            // the last keeps its own.
            for (int i = 0; i < this.KeyPoints.Count - 1; i++)
            {
                this.KeyPoints[i].Formula = this.KeyPoints[i + 1].Formula;
            }
        }

        public override object Clone()
        {
            return new PropertyBehaviorInformation(this);
        }

        public override void ToPreview(ObjectState objectState, float second)
        {
            // Before the delay the state is left as it is.
            if (second < this.Timing.Delay)
            {
                return;
            }
            double tmp = 0.0d;
            // A null key point list and an empty one both fall back to straight From-to-To
            // interpolation.
            if (this.KeyPoints == null)
            {
                tmp = this.ToPreviewNoKeyPoints(objectState, second);
            }
            else if (this.KeyPoints.Count == 0)
            {
                tmp = this.ToPreviewNoKeyPoints(objectState, second);
            }
            else
            {
                tmp = this.ToPreviewKeyPoints(objectState, second);
            }
            this.ToPreviewSetObjectStateValue(objectState, tmp);
        }

        private double ToPreviewNoKeyPoints(ObjectState objectState, float second)
        {
            float duration = this.Timing.Duration;
            float delay = this.Timing.Delay;
            dynamic start = this.From;
            dynamic end = this.To;

            // Progress fraction, capped at 1: with Delay 1, Duration 2 and second 2, sec
            // is 0.5, so From 0.2 and To 0.6 give 0.4.
            float sec = (second - delay) / duration;
            if (sec > 1)
                sec = 1;

            double evaluatedValue = (end - start) * sec + start;

            return evaluatedValue;
        }

        private double ToPreviewKeyPoints(ObjectState objectState, float second)
        {
            float duration = this.Timing.Duration;
            float delay = this.Timing.Delay;
            dynamic start = this.From;
            dynamic end = this.To;

            float sec = (second - delay) / duration;
            int selectKeyPoint = 0;

            // A single key point gives 0 without evaluating any expression.
            if (this.KeyPoints.Count == 1)
            {
                return 0;
            }

            // Takes the last point whose Time is at or before sec, so the segment from it to the
            // next point holds sec; past the last point's Time the last point is taken, and before
            // the first point's Time index 0 stays selected.
            for (int i = 0; i < this.KeyPoints.Count; i++)
            {
                if (this.KeyPoints[i].Time <= sec)
                {
                    selectKeyPoint = i;
                }
            }
            KeyPointInformation selectedKeyPoint = this.KeyPoints[selectKeyPoint];
            if (selectKeyPoint >= this.KeyPoints.Count - 1)
            {
                string startFormula = this.KeyPoints[selectKeyPoint - 1].Formula;
                List<Lorroro.Expression.MetaNode> startTokenList;
                Lorroro.Expression.MetaNode startMetaNode;
                double startCalculatedValue;
                int startErrorCode;
                FormulaBuilder.CalculateExpression(selectedKeyPoint.Value.ToString(), 0.0d,
                    FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out startTokenList, out startMetaNode, out startCalculatedValue, out startErrorCode);
                if (startErrorCode != -1)
                {
                    return 0.0d;
                }

                List<Lorroro.Expression.MetaNode> endTokenList;
                Lorroro.Expression.MetaNode endMetaNode;
                double endCalculatedValue;
                int endErrorCode;
                FormulaBuilder.CalculateExpression(startFormula, startCalculatedValue,
                    FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out endTokenList, out endMetaNode, out endCalculatedValue, out endErrorCode);

                if (endErrorCode != -1)
                {
                    return 0.0d;
                }

                return endCalculatedValue;
            }
            else
            {
                // Evaluates this point's Value and the next point's Value as expressions,
                // interpolates between them with the progress of sec within this segment, then
                // feeds that number into this point's Formula as its input.
                string formula = selectedKeyPoint.Formula;
                string startString = selectedKeyPoint.Value.ToString();
                string endString = this.KeyPoints[selectKeyPoint + 1].Value.ToString();

                List<Lorroro.Expression.MetaNode> startTokenList;
                Lorroro.Expression.MetaNode startMetaNode;
                double startCalculatedValue;
                int startErrorCode;
                FormulaBuilder.CalculateExpression(startString, 0.0d,
                    FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out startTokenList, out startMetaNode, out startCalculatedValue, out startErrorCode);
                // CalculateExpression signals success with -1, and any other code makes the
                // preview value 0.
                if (startErrorCode != -1)
                {
                    return 0.0d;
                }

                List<Lorroro.Expression.MetaNode> endTokenList;
                Lorroro.Expression.MetaNode endMetaNode;
                double endCalculatedValue;
                int endErrorCode;
                FormulaBuilder.CalculateExpression(endString, 0.0d,
                    FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out endTokenList, out endMetaNode, out endCalculatedValue, out endErrorCode);

                if (endErrorCode != -1)
                {
                    return 0.0d;
                }
                
                // Example: values 0 and 1 at times 0 and 0.5, at sec 0.125, give 0.25, which the
                // formula below then transforms.
                double segmentProgress = (sec - selectedKeyPoint.Time) / (this.KeyPoints[selectKeyPoint + 1].Time - selectedKeyPoint.Time);
                double result = (endCalculatedValue - startCalculatedValue) * segmentProgress + startCalculatedValue;

                List<Lorroro.Expression.MetaNode> tokenList;
                Lorroro.Expression.MetaNode metaNode;
                double calculatedValue;
                int errorCode;
                FormulaBuilder.CalculateExpression(formula, result,
                    FunctionCatalog.DefaultFunctions, SystemConstCatalog.DefaultSystemConsts, out tokenList, out metaNode, out calculatedValue, out errorCode);
                if (errorCode != -1)
                {
                    return 0.0d;
                }
                
                return calculatedValue;
            }
        }

        private void ToPreviewSetObjectStateValue(ObjectState objectState, dynamic value)
        {
            // Position and size values are fractions of the canvas, so X 0.25 on an 800-wide
            // canvas becomes 200. Opacity and rotation are assigned unscaled, any non-zero value
            // makes the shape visible, and other properties leave the state unchanged.
            switch ((MsoAnimProperty)this.Property)
            {
                case MsoAnimProperty.msoAnimX:
                    objectState.X = objectState.CanvasWidth * value;
                    break;
                case MsoAnimProperty.msoAnimY:
                    objectState.Y = objectState.CanvasHeight * value;
                    break;
                case MsoAnimProperty.msoAnimWidth:
                    objectState.Width = objectState.CanvasWidth * value;
                    break;
                case MsoAnimProperty.msoAnimHeight:
                    objectState.Height = objectState.CanvasHeight * value;
                    break;
                case MsoAnimProperty.msoAnimOpacity:
                    objectState.Opacity = value;
                    break;
                case MsoAnimProperty.msoAnimRotation:
                    objectState.Rotation = value;
                    break;
                case MsoAnimProperty.msoAnimVisibility:
                    objectState.Visibility = value != 0;
                    break;
            }
        }
    }
}
