/*
 * How a guide position is measured: as a fraction of the slide or in points.
 */
namespace IxtaVan.Desktop.Model;

public enum GuideMetricType
{
    Precent,
    Pixel,
}
