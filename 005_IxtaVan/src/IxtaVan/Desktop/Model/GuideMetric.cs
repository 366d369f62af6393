/*
 * Describes a guide size as either a pixel value or a Precent value. Both Parse overloads and the
 * constructors build it, and the parameterless default is Precent 1.
 */
using System;

namespace IxtaVan.Desktop.Model;
public class GuideMetric
{
    public GuideMetricType Type { get; set; }

    public float Value { get; set; }

    public GuideMetric()
    {
        this.Type = GuideMetricType.Precent;
        this.Value = 1;
    }

    public GuideMetric(GuideMetricType type, float value)
    {
        this.Type = type;
        this.Value = value;
    }

    /// <summary>
    /// A trailing "*" means Precent, so "50*" gives Precent 50, while "120" gives Pixel 120. Null,
    /// blank or unparsable text gives Precent 1. float.TryParse follows the current culture, so the
    /// decimal separator it accepts depends on that culture.
    /// </summary>
    public static GuideMetric Parse(string metric)
    {
        if (string.IsNullOrWhiteSpace(metric))
        {
            return new GuideMetric(GuideMetricType.Precent, 1f);
        }
        metric = metric.Trim();
        var type = GuideMetricType.Pixel;
        if (metric.EndsWith("*", StringComparison.OrdinalIgnoreCase))
        {
            metric = metric.Substring(0, metric.Length - 1);
            type=GuideMetricType.Precent;
        }
        else
        {
            type=GuideMetricType.Pixel;
        }

        if (float.TryParse(metric, out var result))
        {
            return new GuideMetric(type, result);
        }
        else
        {
            return new GuideMetric(GuideMetricType.Precent, 1f);
        }
    }

    /// <summary>
    /// A numeric value is always taken as pixels.
    /// </summary>
    public static GuideMetric Parse(float metric)
    {
        return new GuideMetric()
        {
            Type = GuideMetricType.Pixel,
            Value = metric,
        };
    }
}
