/*
 * Delegate that receives an origin shape, a current shape and an index.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.PPTNative;

public delegate void ShapeOperationHandler(Shape originShape, Shape currentShape, int index);
