/*
 * Keeps tree diagrams on a slide in step by reading and writing link data in shape tags and
 * handing layout to connector and tree objects. A host shape stores signed ids in its
 * CONNECTORHOST tag: negative entries are used as the parent and positive entries as children, in
 * stored order. Each connector line stores the two ids it joins plus its type and orientation.
 * Editing commands copy a shape, tag the copy as an empty host, connect it with a connector styled
 * like a nearby one, and then reflow through ConnectorTree. The reattach methods re-read host tags
 * to reroute connectors after shapes move, and they share a static queue of pending hosts between
 * calls.
 */
using IxtaVan.Core;
using IxtaVan.Desktop.Model;

using Connectors;
using CurveConnectors;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ConnectorTools
{
    internal static class ConnectorHelper
    {
        /// <summary>
        /// Global switch that only the two reattach methods read; when it is false they return
        /// without touching any shape.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static bool featureEnabled = true;
        /// <summary>
        /// Backing value for the LegacyConnector property, set to a horizontal curve layout when
        /// the class loads.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static ConnectorBase legacyConnector = CurveConnector.GetHorizontalCurve();
        /// <summary>
        /// Hosts seen while shapes were selected, kept across calls so ReattachSelectedConnectors
        /// can reroute them again once the selection moves off shapes. The same host can be queued
        /// many times, and it is rerouted once per entry.
        /// </summary>
        private static Queue<Shape> pendingHosts = new Queue<Shape>();

        public static bool IsFeatureEnabled()
        {
            return featureEnabled;
        }

        /// <summary>
        /// Turning this off makes both reattach methods do nothing; the tagging, creation and
        /// layout methods ignore it.
        /// </summary>
        public static void SetFeatureEnabled(bool enabled)
        {
            featureEnabled = enabled;
        }

        /// <summary>
        /// Obsolete with error set to true, so any compiled use of this property is a build error;
        /// the getter and setter only pass the static field through.
        /// </summary>
        [Obsolete("不采用在静态类型的连接符连接器。", true)]
        public static ConnectorBase LegacyConnector
        {
            get
            {
                return legacyConnector;
            }
            set
            {
                legacyConnector = value;
            }
        }

        /// <summary>
        /// Reroutes every connector of one host. Ids are read as absolute values, so the parent
        /// link and the child links are handled alike. An id with no live shape has every connector
        /// attached to it deleted, and a pair with no connector is skipped because RouteConnector
        /// returns on null. Shapes without a host tag are left alone.
        /// </summary>
        internal static void ReattachConnectors(Shape host)
        {
            if (!featureEnabled)
                return;
            // The host's slide supplies the shape collection used for both the id lookup and the
            // connector search.
            var slide = (host.Parent as Microsoft.Office.Interop.PowerPoint.Slide);
            var shapes = slide.Shapes;
            if (IsConnectorHost(host))
            {
                var ids = GetHostedShapeIds(host);
                var hosted = new List<Shape>();
                foreach (var id in ids)
                {
                    Shape found = null;
                    if (Visitor.TryGetShapeById(shapes, id, out found))
                    {
                        hosted.Add(found);
                    }
                    else
                    {
                        // The hosted shape is gone, so any connector still naming its id is
                        // removed instead of routed.
                        var orphans = GetConnectorsAttachedTo(shapes, id);
                        foreach (var orphan in orphans)
                            orphan.Delete();
                    }
                }
                foreach (var target in hosted)
                {
                    var connector = FindConnectorBetween(shapes, host, target);
                    // Each connector is laid out with its own stored type and orientation, and it
                    // is found by the unordered id pair.
                    RouteConnector(host, target, connector);
                }
                return;
            }
        }

        /// <summary>
        /// With shapes selected, this reroutes each selected host the way ReattachConnectors does
        /// and adds it to the shared queue. With any other selection type it drains the queue and
        /// reroutes those hosts once more.
        /// </summary>
        internal static void ReattachSelectedConnectors(Selection selection)
        {
            var enabled = featureEnabled;
            if (!enabled)
                return;
            if (selection.Type == PpSelectionType.ppSelectionShapes)
            {
                // The first slide in the selection's slide range supplies the shapes searched for
                // every selected host.
                var shapes = selection.SlideRange[1].Shapes;
                foreach (Shape host in selection.ShapeRange)
                {
                    if (IsConnectorHost(host))
                    {
                        // The host is queued before routing, so it stays remembered even if a
                        // later step in this loop throws.
                        pendingHosts.Enqueue(host);
                        var ids = GetHostedShapeIds(host);
                        var hosted = new List<Shape>();
                        foreach (var id in ids)
                        {
                            Shape found = null;
                            if (Visitor.TryGetShapeById(shapes, id, out found))
                            {
                                hosted.Add(found);
                            }
                            else
                            {
                                var orphans = GetConnectorsAttachedTo(shapes, id);
                                foreach (var orphan in orphans)
                                {
                                    orphan.Delete();
                                }
                            }
                        }
                        foreach (var target in hosted)
                        {
                            var connector = FindConnectorBetween(shapes, host, target);
                            RouteConnector(host, target, connector);
                        }
                    }
                }
            }
            else
            {
                // Draining empties the shared queue; a host queued more than once is rerouted more
                // than once.
                while (pendingHosts.Count != 0)
                {
                    var host = pendingHosts.Dequeue();
                    // A failure for one host is swallowed, so the remaining queued hosts are still
                    // processed.
                    try
                    {
                        var slide = host.Parent as Microsoft.Office.Interop.PowerPoint.Slide;
                        var shapes = slide.Shapes;
                        var ids = GetHostedShapeIds(host);
                        var hosted = new List<Shape>();
                        // Unlike the shape-selection branch, missing ids are only skipped here and
                        // no orphan connectors are deleted.
                        foreach (var id in ids)
                        {
                            Shape found = null;
                            if (Visitor.TryGetShapeById(shapes, id, out found))
                            {
                                hosted.Add(found);
                            }
                        }
                        foreach (var target in hosted)
                        {
                            var connector = FindConnectorBetween(shapes, host, target);
                            RouteConnector(host, target, connector);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Maps an orientation to the value stored in a connector's CONNECTORORIENTATION tag; any
        /// orientation outside the three named ones is stored as horizontal.
        /// </summary>
        public static string OrientationToTag(IxtaVan.Desktop.Model.ConnectorOrientation orientation)
        {
            if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
                return "CONNECTORORIENTATION_HORI";
            else if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Vertical)
                return "CONNECTORORIENTATION_VERT";
            else if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Ignore)
                return "CONNECTORORIENTATION_IGNORE";
            else return "CONNECTORORIENTATION_HORI";
        }

        /// <summary>
        /// Reverse of OrientationToTag using exact comparison; any other value reads back as
        /// Horizontal.
        /// </summary>
        private static IxtaVan.Desktop.Model.ConnectorOrientation TagToOrientation(string tag)
        {
            if (tag == "CONNECTORORIENTATION_HORI")
                return IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal;
            else if (tag == "CONNECTORORIENTATION_VERT")
                return IxtaVan.Desktop.Model.ConnectorOrientation.Vertical;
            else if (tag == "CONNECTORORIENTATION_IGNORE")
                return IxtaVan.Desktop.Model.ConnectorOrientation.Ignore;
            else
                return IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal;
        }

        /// <summary>
        /// The curve value is mixed case and TagToType compares it exactly, so the two methods must
        /// change together.
        /// </summary>
        private static string TypeToTag(IxtaVan.Desktop.Model.ConnectorType type)
        {
            if (type == IxtaVan.Desktop.Model.ConnectorType.Curve)
                return "CONNECTORTYPE_Curve";
            else if (type == IxtaVan.Desktop.Model.ConnectorType.Line)
                return "CONNECTORTYPE_LINE";
            else if (type == IxtaVan.Desktop.Model.ConnectorType.Straight)
                return "CONNECTORTYPE_STRAIGHT";
            else
                return "CONNECTORTYPE_Curve";
        }

        /// <summary>
        /// Case-sensitive match against the TypeToTag values; anything else reads back as Curve.
        /// </summary>
        private static IxtaVan.Desktop.Model.ConnectorType TagToType(string tag)
        {
            if (tag == "CONNECTORTYPE_Curve")
                return IxtaVan.Desktop.Model.ConnectorType.Curve;
            else if (tag == "CONNECTORTYPE_LINE")
                return IxtaVan.Desktop.Model.ConnectorType.Line;
            else if (tag == "CONNECTORTYPE_STRAIGHT")
                return IxtaVan.Desktop.Model.ConnectorType.Straight;
            else return IxtaVan.Desktop.Model.ConnectorType.Curve;
        }

        /// <summary>
        /// A connector line is any shape whose CONNECTOR tag holds at least one character; the
        /// content is not parsed here.
        /// </summary>
        public static bool IsConnector(Shape shape)
        {
            return shape.Tags["CONNECTOR"].Length >= 1;
        }

        /// <summary>
        /// Parses the comma-separated ids of the shapes a connector joins and drops parts that are
        /// not integers; for example "4,7" gives 4 then 7. The result is lazy and re-reads the tag
        /// on each enumeration, so callers call ToArray once.
        /// </summary>
        public static IEnumerable<int> GetConnectorHostIds(Shape connector)
        {
            return connector.Tags["CONNECTOR"].Split(',').Where(id =>
            {
                int n;
                return Int32.TryParse(id, out n);
            }).Select(id =>
            {
                return Int32.Parse(id);
            });
        }

        /// <summary>
        /// Writes the ids in the order given, with no sorting or de-duplication; Tags.Add replaces
        /// any earlier value under the same name.
        /// </summary>
        public static void SetConnectorHostIds(Shape connector, params int[] shapeArray)
        {
            connector.Tags.Add("CONNECTOR", string.Join(",", shapeArray.Select(vid =>
            {
                var n = vid;
                return n.ToString();
            })));
        }

        /// <summary>
        /// Type and orientation are kept as tag strings so RouteConnector and ReplaceConnector can
        /// rebuild the matching layout object later.
        /// </summary>
        public static void SetConnectorType(Shape connector, IxtaVan.Desktop.Model.ConnectorType type)
        {
            connector.Tags.Add("CONNECTORTYPE", TypeToTag(type));
        }

        public static IxtaVan.Desktop.Model.ConnectorType GetConnectorType(Shape connector)
        {
            return TagToType(connector.Tags["CONNECTORTYPE"]);
        }

        public static void SetConnectorOrientation(Shape connector, IxtaVan.Desktop.Model.ConnectorOrientation orientation)
        {
            connector.Tags.Add("CONNECTORORIENTATION", OrientationToTag(orientation));
        }

        public static IxtaVan.Desktop.Model.ConnectorOrientation GetConnectorOrientation(Shape connector)
        {
            return TagToOrientation(connector.Tags["CONNECTORORIENTATION"]);
        }

        /// <summary>
        /// A host is any shape whose CONNECTORHOST tag is not blank; the value EMPTY still counts,
        /// and that is how a host with no links is marked.
        /// </summary>
        public static bool IsConnectorHost(Shape shape)
        {
            var tag = shape.Tags["CONNECTORHOST"];
            return !string.IsNullOrWhiteSpace(tag);
        }

        /// <summary>
        /// Returns the host's linked ids in stored order. With absolute true, the default, signs
        /// are dropped so parent and children look alike; pass false to keep negative entries
        /// apart. EMPTY and non-hosts give an empty list.
        /// </summary>
        public static IEnumerable<int> GetHostedShapeIds(Shape shape, bool absolute = true)
        {
            if (IsConnectorHost(shape))
            {
                var tag = shape.Tags["CONNECTORHOST"];
                if (tag.Equals("EMPTY"))
                {
                    return new List<int>();
                }
                return tag.Split(',').Where(id =>
                {
                    int n;
                    return Int32.TryParse(id, out n);
                }).Select(id =>
                {
                    return absolute ? Math.Abs(Int32.Parse(id)) : Int32.Parse(id);
                });
            }
            else return new List<int>();
        }

        /// <summary>
        /// Stores a host's signed link list, and null or no ids writes EMPTY. A repeated id moves
        /// to the end, a negative id displaces its positive form, and a positive id is dropped
        /// while its negative form is present. Example: 3, 5, -3, 5 gives [3], [3,5], [5,-3], then
        /// [-3,5], stored as "-3,5".
        /// </summary>
        public static void SetHostedShapeIds(Shape shape, params int[] vertexIDs)
        {
            if (vertexIDs == null || vertexIDs.Count() == 0)
            {
                shape.Tags.Add("CONNECTORHOST", "EMPTY");
            }
            else
            {
                var All = new List<int>(vertexIDs.Length + 20);
                foreach (var id in vertexIDs)
                {
                    if (id > 0)
                    {
                        var negated = -id;
                        // An id already recorded as negative wins over any later positive entry
                        // for the same shape.
                        if (All.Contains(negated))
                        {
                            continue;
                        }
                        if (!All.Contains(id))
                        {
                            All.Add(id);
                        }
                        else
                        {
                            // Removing and then adding moves a repeated id to the end, so the last
                            // mention decides the order.
                            All.Remove(id);
                            All.Add(id);
                        }
                    }
                    else
                    {
                        var negated = -id;
                        // A negative entry replaces the positive entry for the same shape, so one
                        // shape is never linked both ways.
                        if (All.Contains(negated))
                            All.Remove(negated);
                        if (!All.Contains(id))
                            All.Add(id);
                        else
                        {
                            All.Remove(id);
                            All.Add(id);
                        }
                    }
                }
                var str = string.Join(",", All.Select(vid =>
                {
                    var n = vid;
                    return n.ToString();
                }));
                shape.Tags.Add("CONNECTORHOST", str);
            }
        }

        public static void AddHostedShapeIds(Shape shape, params int[] vertexIDs)
        {
            // Signs are kept when reading, so the merge below sees the same signed entries that
            // SetHostedShapeIds wrote.
            var ids = new List<int>(GetHostedShapeIds(shape, false));
            ids.AddRange(vertexIDs);
            SetHostedShapeIds(shape, ids.ToArray());
        }

        /// <summary>
        /// Returns null when either shape is not alive or is itself a connector line; otherwise the
        /// layout object chosen by type and orientation builds the connector.
        /// </summary>
        public static Shape CreateConnectorShape(Shapes shapes, Shape shp1, Shape shp2, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type)
        {
            if (!Visitor.IsShapeAlive(shp1, shp2)) return null;
            if (IsConnector(shp1) || IsConnector(shp2)) return null;
            var connector = ConnectorBase.GetConnector(type, orientation);
            return connector.CreateConnectorShape(shapes, shp1, shp2);
        }

        /// <summary>
        /// An existing connector between the pair is returned as it is, even if its stored type or
        /// orientation differs; the arguments only apply when a new one is created.
        /// </summary>
        public static Shape GetOrCreateConnector(Shapes shapes, Shape from, Shape to, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type)
        {
            if (!Visitor.IsShapeAlive(from, to)) return null;
            if (IsConnector(from) || IsConnector(to)) return null;
            var connector = FindConnectorBetween(shapes, from, to);
            if (connector == null)
            {
                connector = CreateConnectorShape(shapes, from, to, orientation, type);
            }
            return connector;
        }

        /// <summary>
        /// With the same type and orientation, the existing connector is only relaid. Otherwise a
        /// new connector copies the old one's formatting and animation, and the finally block
        /// deletes the old one even if the copying fails.
        /// </summary>
        public static void ReplaceConnector(Shape from, Shape to, Shape connector, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type)
        {
            if (from == null)
                return;
            if (to == null)
                return;
            if (connector == null)
                return;
            var currentType = GetConnectorType(connector);
            var currentOrientation = GetConnectorOrientation(connector);
            if (type == currentType && orientation == currentOrientation)
            {
                var layout = ConnectorBase.GetConnector(type, orientation);
                layout.LayoutConnectorShape(from, to, connector);
            }
            else
            {
                // The new connector is created on the slide that owns the from shape.
                Shape sp = CreateConnectorShape(from.Parent.Shapes, from, to, orientation, type) as Shape;
                try
                {
                    connector.PickUp();
                    sp.Apply();
                    connector.PickupAnimation();
                    sp.ApplyAnimation();
                }
                catch (Exception)
                {
                }
                finally
                {
                    connector.Delete();
                }
            }
        }

        /// <summary>
        /// Relays an existing connector using the layout rebuilt from its own tags, so rerouting
        /// keeps the style it was created with. Any null argument makes this a no-op.
        /// </summary>
        public static void RouteConnector(Shape from, Shape to, Shape connector)
        {
            if (from == null)
                return;
            if (to == null)
                return;
            if (connector == null)
                return;
            var type = GetConnectorType(connector);
            var orientation = GetConnectorOrientation(connector);
            var layout = ConnectorBase.GetConnector(type, orientation);
            layout.LayoutConnectorShape(from, to, connector);
        }

        /// <summary>
        /// Finds the connector joining two live shapes that are not connector lines, whichever is
        /// passed first; returns null otherwise.
        /// </summary>
        public static Shape FindConnectorBetween(Shapes shapes, Shape from, Shape to)
        {
            if (!Visitor.IsShapeAlive(from, to)) return null;
            if (IsConnector(from) || IsConnector(to)) return null;
            return FindConnectorByIds(shapes, from.Id, to.Id);
        }

        /// <summary>
        /// Collects every connector whose tag holds exactly two ids, one of them equal to shapeId;
        /// tags with any other count of ids are skipped.
        /// </summary>
        public static IEnumerable<Shape> GetConnectorsAttachedTo(Shapes shapes, int shapeId)
        {
            var result = new List<Shape>();
            foreach (Shape s in shapes)
            {
                if (IsConnector(s))
                {
                    var ids = GetConnectorHostIds(s).ToArray();
                    if (ids.Length == 2)
                    {
                        var min = Math.Min(ids[0], ids[1]);
                        var max = Math.Max(ids[0], ids[1]);
                        if (shapeId == min || shapeId == max)
                        {
                            result.Add(s);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matching on sorted pairs makes the search order-free: a connector tagged "7,4" matches
        /// both (4,7) and (7,4). The first match in collection order is returned, or null if there
        /// is none.
        /// </summary>
        private static Shape FindConnectorByIds(Shapes shapes, int firstId, int secondId)
        {
            var min = Math.Min(firstId, secondId);
            var max = Math.Max(firstId, secondId);
            foreach (Shape s in shapes)
            {
                if (IsConnector(s))
                {
                    var ids = GetConnectorHostIds(s).ToArray();
                    if (ids.Length == 2)
                    {
                        var connectorMin = Math.Min(ids[0], ids[1]);
                        var connectorMax = Math.Max(ids[0], ids[1]);
                        if (min == connectorMin && max == connectorMax)
                        {
                            return s;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reuses the topmost host on the slide, or creates a start box for the given orientation
        /// when there is none.
        /// </summary>
        public static Shape GetOrCreateStartShape(Shapes shapes, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type)
        {
            var host = FindLastConnectorHost(shapes);
            if (host == null)
                return CreateStartShape(shapes, orientation);
            return host;
        }

        /// <summary>
        /// Adds a 72 by 40 rounded rectangle as a tree root. Horizontal trees centre it at one
        /// sixth of the slide width and half its height; vertical trees at half the width and one
        /// fifth of the height. On a 960 by 540 slide that gives left 124 and top 250 horizontally,
        /// or left 444 and top 88 vertically.
        /// </summary>
        private static Shape CreateStartShape(Shapes shapes, IxtaVan.Desktop.Model.ConnectorOrientation orientation)
        {
            var shape = (Shape)null;
            var width = 72;
            var height = 40;
            var app = shapes.Application as Microsoft.Office.Interop.PowerPoint.Application;
            var presentation = app.ActivePresentation as Microsoft.Office.Interop.PowerPoint.Presentation;
            var slideWidth = presentation.PageSetup.SlideWidth;
            var slideHeight = presentation.PageSetup.SlideHeight;
            if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
            {
                shape = shapes.AddShape(MsoAutoShapeType.msoShapeRoundedRectangle, (slideWidth / 6.0f) - width / 2, slideHeight / 2.0f - height / 2, width, height);
            }
            else
            {
                shape = shapes.AddShape(MsoAutoShapeType.msoShapeRoundedRectangle, slideWidth / 2.0f - width / 2, (slideHeight / 5.0f) - height / 2, width, height);
            }
            // Sets the first adjustment to 5 divided by the width, which is 5/72 (about 0.069) for
            // this box.
            shape.Adjustments[1] = 5.0f / shape.Width;
            // Called with no ids, this writes EMPTY, which marks the box as a host so
            // FindLastConnectorHost finds it next time.
            SetHostedShapeIds(shape);
            return shape;
        }

        /// <summary>
        /// Returns the shape for the last positive id in stored order; because re-added ids move to
        /// the end, this is the most recently placed child. Returns null for a non-host or when
        /// there are no positive ids.
        /// </summary>
        public static Shape FindLastPositiveConnectedShape(Shapes shapes, Shape host)
        {
            if (!IsConnectorHost(host))
                return null;
            var ids = GetHostedShapeIds(host, false).Where(id => id > 0).ToArray();
            Shape found = null;
            if (ids.Count() != 0)
                Visitor.TryGetShapeById(shapes, ids.Last(), out found);
            return found;
        }

        /// <summary>
        /// Same as the positive lookup, but for negative ids turned back into real ids; the insert
        /// and duplicate commands use this shape as the parent.
        /// </summary>
        public static Shape FindLastNegativeConnectedShape(Shapes shapes, Shape host)
        {
            if (!IsConnectorHost(host))
                return null;
            var ids = GetHostedShapeIds(host, false).Where(id => id < 0).Select(id => -id).ToArray();
            Shape found = null;
            if (ids.Count() != 0)
                Visitor.TryGetShapeById(shapes, ids.Last(), out found);
            return found;
        }

        public static Shape FindLastConnectorHost(Shapes shapes)
        {
            // The Shapes collection is 1-based and is walked from the end, so the host highest in
            // z-order is returned.
            for (var i = shapes.Count; i >= 1; --i)
            {
                var s = shapes[i];
                if (IsConnectorHost(s))
                    return s;
            }
            return null;
        }

        /// <summary>
        /// With nothing selected, this selects or creates the start box; with exactly one shape, it
        /// adds a connected copy. Larger selections do nothing here.
        /// </summary>
        public static void AlignConnectors(Shapes shapes, IEnumerable<Shape> selected, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var count = selected == null ? 0 : selected.Count();
            if (count == 0)
                SelectNewConnector(shapes, orientation, type);
            if (count == 1)
                DuplicateShapeForConnector(shapes, selected.First(), orientation, type, alignment);
        }

        public static void SelectNewConnector(Shapes shapes, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type)
        {
            var start = GetOrCreateStartShape(shapes, orientation, type);
            start.Select(MsoTriState.msoTrue);
        }

        /// <summary>
        /// Adds a child under host. If host has children, the last child is copied and the
        /// host-to-child connector is the style template. Otherwise host itself is copied and
        /// placed 20 points beyond it, and the connector from host's parent is the template. The
        /// tree is then reflowed from host.
        /// </summary>
        public static void DuplicateConnectedShape(Shapes shapes, Shape host, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var hasChild = true;
            var source = FindLastPositiveConnectedShape(shapes, host);
            var template = (Shape)null;
            if (source == null)
            {
                hasChild = false;
                source = host;
                template = FindConnectorBetween(shapes, FindLastNegativeConnectedShape(shapes, host), host);
            }
            else
            {
                template = FindConnectorBetween(shapes, host, source);
            }
            source.Copy();
            // Paste returns a 1-based ShapeRange whose first item is the new copy.
            var copy = shapes.Paste()[1];
            if (hasChild)
            {
                if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
                {
                    // Only the coordinate along the tree's direction is fixed here; the reflow
                    // sets the other one.
                    copy.Left = source.Left;
                }
                else
                {
                    copy.Top = source.Top;
                }
            }
            else
            {
                var app = (Microsoft.Office.Interop.PowerPoint.Application)host.Application;
                var presentation = app.ActivePresentation as Microsoft.Office.Interop.PowerPoint.Presentation;
                var slideWidth = presentation.PageSetup.SlideWidth;
                var slideHeight = presentation.PageSetup.SlideHeight;
                // Example, horizontal on a 960 by 540 slide: a 40-high copy of a box at left 124
                // and width 72 lands at left 216 and top 88.
                if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
                {
                    copy.Left = source.Left + source.Width + 20;
                    copy.Top = slideHeight / 5.0f - copy.Height / 2.0f;
                }
                else
                {
                    copy.Top = source.Top + source.Height + 20;
                    copy.Left = slideWidth / 6.0f - copy.Width / 2.0f;
                }
            }
            // Overwrites any host tag the copy carries, so it starts as a host without links.
            copy.Tags.Add("CONNECTORHOST", "EMPTY");
            var connector = CreateConnectorShape(shapes, host, copy, orientation, type);
            // Formatting is always copied once a template exists, while any failure when copying
            // animation is ignored.
            if (template != null)
            {
                template.PickUp();
                connector.Apply();
                try
                {
                    template.PickupAnimation();
                    connector.ApplyAnimation();
                }
                catch (Exception)
                {
                }
            }
            ReflowConnectorTree(shapes, host, alignment);
        }

        /// <summary>
        /// A host gets a new child; a plain shape is copied and connected to its copy.
        /// </summary>
        public static void DuplicateShapeForConnector(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            if (IsConnectorHost(shape))
            {
                DuplicateConnectedShape(shapes, shape, orientation, type, alignment);
            }
            else
            {
                CopyAndConnectShape(shapes, shape, orientation, type, alignment);
            }
        }

        /// <summary>
        /// The copy stays where Paste put it, and the reflow rooted at the original shape then
        /// positions it.
        /// </summary>
        public static void CopyAndConnectShape(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            shape.Copy();
            var pasted = shapes.Paste();
            var copy = pasted[1] as Shape;
            copy.Tags.Add("CONNECTORHOST", "EMPTY");
            CreateConnectorShape(shapes, shape, copy, orientation, type);
            ReflowConnectorTree(shapes, shape, alignment);
        }

        /// <summary>
        /// Adds a sibling right after shape under its parent, and falls back to adding a child when
        /// there is no parent. The copy takes the style of the parent-to-shape connector.
        /// </summary>
        public static void InsertConnectedShape(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.ConnectorOrientation orientation, IxtaVan.Desktop.Model.ConnectorType type, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var parent = FindLastNegativeConnectedShape(shapes, shape);
            if (parent == null)
            {
                DuplicateShapeForConnector(shapes, shape, orientation, type, alignment);
            }
            else
            {
                var template = FindConnectorBetween(shapes, parent, shape);
                shape.Copy();
                var pasted = shapes.Paste();
                var copy = pasted[1] as Shape;
                if (orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
                {
                    copy.Left = shape.Left;
                }
                else
                {
                    copy.Top = shape.Top;
                }
                copy.Tags.Add("CONNECTORHOST", "EMPTY");
                var shapeId = shape.Id;
                var All = new List<int>(GetHostedShapeIds(parent, false));
                // Example: parent list -1,4,9 with shape 4 and copy 12 gives -1,4,12,9. If shape's
                // id is missing, IndexOf returns -1 and the copy goes first.
                var index = All.IndexOf(shapeId);
                All.Insert(index + 1, copy.Id);
                var sp = CreateConnectorShape(shapes, parent, copy, orientation, type);
                if (template != null)
                {
                    template.PickUp();
                    sp.Apply();
                    try
                    {
                        template.PickupAnimation();
                        sp.ApplyAnimation();
                    }
                    catch (Exception)
                    {
                    }
                }
                // The parent's list is written before the reflow, so the tree sees the copy in its
                // inserted slot.
                SetHostedShapeIds(parent, All.ToArray());
                ReflowConnectorTree(shapes, parent, alignment);
            }
        }

        /// <summary>
        /// Keeps only host shapes, those with a CONNECTORHOST tag; null gives an empty list.
        /// </summary>
        public static IEnumerable<Shape> FilterConnectors(IEnumerable<Shape> shapes)
        {
            var ss = new List<Shape>();
            if (shapes == null)
                return ss;
            foreach (var s in shapes)
            {
                if (IsConnectorHost(s))
                    ss.Add(s);
            }
            return ss;
        }

        /// <summary>
        /// Drops connector lines and keeps hosts and plain shapes alike; null gives an empty list.
        /// </summary>
        public static IEnumerable<Shape> ExcludeConnectors(IEnumerable<Shape> shapes)
        {
            var ss = new List<Shape>();
            if (shapes == null)
                return ss;
            foreach (var s in shapes)
            {
                if (!IsConnector(s))
                    ss.Add(s);
            }
            return ss;
        }

        /// <summary>
        /// Lays out the whole tree containing shape, passing 20 and 35 to Adjust as horizontal and
        /// vertical spacing. An invalid tree is logged and no shape moves.
        /// </summary>
        public static void ReflowConnectorTree(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            var horizontalSpacing = 20;
            var verticalSpacing = 35;
            tr.BuildTree();
            tr.DepartArea();
            tr.Adjust(horizontalSpacing, verticalSpacing, alignment);
            tr.AdjustShape();
        }

        /// <summary>
        /// Runs the same sequence as ReflowConnectorTree, with spacing supplied by the caller.
        /// </summary>
        public static void ReflowConnectorTreeWithSpacing(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.AdjustAlignment alignment, float horizontalSpacing, float verticalSpacing)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            tr.Adjust(horizontalSpacing, verticalSpacing, alignment);
            tr.AdjustShape();
        }

        /// <summary>
        /// Lines up the siblings of shape across the tree's direction, using Left for horizontal
        /// trees and Top for vertical ones over the siblings' whole span. It needs a parent with at
        /// least two children.
        /// </summary>
        public static void AlignSiblingShapes(Shapes shapes, Shape shape, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            var node = tr.GetNodeById(shape.Id);
            if (node == null)
                return;
            var parent = node.Parent;
            if (parent == null)
                return;
            var ch = parent.Children;
            if (!(ch.Count > 1))
                return;
            // Example: lefts 100 and 120 with widths 60 and 80 give start 100 and end 200. Start
            // puts both at 100, Center puts them at 120 and 110, and End puts them at 140 and 120.
            if (tr.Orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
            {
                var start = ch.Min(n => n.Left);
                var end = ch.Max(n => n.Left + n.Width);
                foreach (var child in ch)
                {
                    // A node's Index is used as its 1-based position in shapes, and sizes come
                    // from the node values read when the tree was built.
                    var s = shapes[child.Index];
                    if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.Start)
                    {
                        s.Left = start;
                    }
                    else if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.Center)
                    {
                        s.Left = (start + end) / 2.0f - child.Width / 2.0f;
                    }
                    else if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.End)
                    {
                        s.Left = end - child.Width;
                    }
                }
            }
            else
            {
                var start = ch.Min(n => n.Top);
                var end = ch.Max(n => n.Top + n.Height);
                foreach (var child in ch)
                {
                    var s = shapes[child.Index];
                    if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.Start)
                    {
                        s.Top = start;
                    }
                    else if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.Center)
                    {
                        s.Top = (start + end) / 2.0f - child.Height / 2.0f;
                    }
                    else if (alignment == IxtaVan.Desktop.Model.AdjustAlignment.End)
                    {
                        s.Top = end - child.Height;
                    }
                }
            }
            // Only the sibling shapes moved, so the parent connectors and each grandchild
            // connector are relaid; deeper levels stay where they are.
            for (int i = 0; i < ch.Count; i++)
            {
                var child = ch[i];
                RouteConnector(shapes[parent.Index], shapes[child.Index], shapes[child.FormConnectorIndex]);
                Logger.Info($"updater: {parent.ID} -> {child.ID} by {child.FormConnectorIndex}");
                for (int j = 0; j < child.Children.Count; j++)
                {
                    var grandChild = child.Children[j];
                    RouteConnector(shapes[child.Index], shapes[grandChild.Index], shapes[grandChild.FormConnectorIndex]);
                }
            }
        }
        /// <summary>
        /// Spreads the siblings of shape evenly across the tree's direction, using Top for
        /// horizontal trees and Left for vertical ones, while keeping the first start and the last
        /// end. Siblings are placed in child-list order, not by their current position.
        /// </summary>
        public static void DistributeSiblingShapes(Shapes shapes, Shape shape)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            var node = tr.GetNodeById(shape.Id);
            if (node == null)
                return;
            var parent = node.Parent;
            if (parent == null)
                return;
            var ch = parent.Children;
            if (!(ch.Count > 1))
                return;
            if (tr.Orientation == IxtaVan.Desktop.Model.ConnectorOrientation.Horizontal)
            {
                var start = ch.Min(n => n.Top);
                var end = ch.Max(n => n.Top + n.Height);
                var total = ch.Sum(n => n.Height);
                // Example: tops 0, 100 and 300 with heights 40, 40 and 60 give a span of 360, a
                // total of 140 and a gap of 110, so the new tops are 0, 150 and 300. Overlapping
                // siblings get a gap of 0 and sit edge to edge.
                var gap = (Math.Max(0, end - start - total)) / (ch.Count - 1);
                var position = start;
                for (int i = 0; i < ch.Count; i++)
                {
                    var child = ch[i];
                    var s = shapes[child.Index];
                    s.Top = position;
                    position += gap + child.Height;
                }
            }
            else
            {
                var start = ch.Min(n => n.Left);
                var end = ch.Max(n => n.Left + n.Width);
                var total = ch.Sum(n => n.Width);
                var gap = (Math.Max(0, end - start - total)) / (ch.Count - 1);
                var position = start;
                for (int i = 0; i < ch.Count; i++)
                {
                    var child = ch[i];
                    var s = shapes[child.Index];
                    s.Left = position;
                    position += gap + child.Width;
                }
            }
            // As in AlignSiblingShapes, only the siblings moved, so their parent connectors and
            // grandchild connectors are rerouted.
            for (int i = 0; i < ch.Count; i++)
            {
                var child = ch[i];
                RouteConnector(shapes[parent.Index], shapes[child.Index], shapes[child.FormConnectorIndex]);
                for (int j = 0; j < child.Children.Count; j++)
                {
                    var grandChild = child.Children[j];
                    RouteConnector(shapes[child.Index], shapes[grandChild.Index], shapes[grandChild.FormConnectorIndex]);
                }
            }
        }

        /// <summary>
        /// Builds a forest over every shape on the slide and hands the selected ids to it for
        /// deletion.
        /// </summary>
        public static void DeleteConnectedShapes(Shapes shapes, IEnumerable<Shape> selected)
        {
            var forest = new ConnectorForest(shapes);
            var ids = selected.Select(s => s.Id).ToArray();
            forest.DeleteShapes(ids);
        }

        /// <summary>
        /// Builds a forest over every shape on the slide and hands the selected ids to it for
        /// selection.
        /// </summary>
        public static void SelectConnectedShapes(Shapes shapes, IEnumerable<Shape> selected)
        {
            var forest = new ConnectorForest(shapes);
            var ids = selected.Select(s => s.Id).ToArray();
            forest.SelectShapes(ids);
        }

        /// <summary>
        /// The tree's MoveFont is called on shape's id after the area split and before Adjust, so
        /// the relayout with the caller's spacing uses the new order.
        /// </summary>
        public static void MoveTreeToFront(Shapes shapes, Shape shape, float horizontalSpacing, float verticalSpacing, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            tr.MoveFont(shape.Id);
            tr.Adjust(horizontalSpacing, verticalSpacing, alignment);
            tr.AdjustShape();
        }

        /// <summary>
        /// Same as MoveTreeToFront, but calls MoveBack on the tree.
        /// </summary>
        public static void MoveTreeToBack(Shapes shapes, Shape shape, float horizontalSpacing, float verticalSpacing, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            tr.MoveBack(shape.Id);
            tr.Adjust(horizontalSpacing, verticalSpacing, alignment);
            tr.AdjustShape();
        }

        /// <summary>
        /// Same as MoveTreeToFront, but calls MoveOp on the tree.
        /// </summary>
        public static void MoveTreeOpposite(Shapes shapes, Shape shape, float horizontalSpacing, float verticalSpacing, IxtaVan.Desktop.Model.AdjustAlignment alignment)
        {
            var tr = new ConnectorTree(shapes, shape);
            if (!tr.IsValid)
            {
                Logger.Warn("MoreGroup.OpenTest: 选中的该连接符不合法。");
                return;
            }
            tr.BuildTree();
            tr.DepartArea();
            tr.MoveOp(shape.Id);
            tr.Adjust(horizontalSpacing, verticalSpacing, alignment);
            tr.AdjustShape();
        }
    }
}
