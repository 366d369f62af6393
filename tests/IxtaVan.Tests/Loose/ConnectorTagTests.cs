/*
 * Writes connector-editing tags onto fake PowerPoint shapes through ConnectorHelper and reads them
 * back. Covered are a host's list of linked shape ids, a connector's host ids, type and
 * orientation, finding the connectors attached to a shape, and filtering connectors out of a list.
 */
extern alias Desktop;
using System.Collections.Generic;
using System.Linq;
using Desktop::ConnectorTools;
using Desktop::IxtaVan.Desktop.Model;
using IxtaVan.Tests.Timeline;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace IxtaVan.Tests.Loose
{
    public class ConnectorTagTests
    {
        /// <summary>
        /// Each fake shape gets its own tag store, so tags written on one shape never show up on
        /// another.
        /// </summary>
        static Shape Fake(int id) => OfficeFake.Create<Shape>(new { Id = id, Tags = FakeTags.Create() });

        [Fact]
        public void HostLinksAndConnectorTagsReadBackAsWritten()
        {
            // Connector editing keeps the tree in tags: a host's signed links (negative = parent)
            // and each connector's two host ids, type and orientation.
            var host = Fake(1);
            Assert.False(ConnectorHelper.IsConnectorHost(host));
            // Called with no ids, this marks the shape as a host with an empty list.
            ConnectorHelper.SetHostedShapeIds(host);
            Assert.True(ConnectorHelper.IsConnectorHost(host));
            Assert.Empty(ConnectorHelper.GetHostedShapeIds(host));

            // Adding -3 replaces the entry for shape 3 in its place instead of adding a second
            // entry, and 5 is not added twice.
            ConnectorHelper.AddHostedShapeIds(host, 3, 5);
            ConnectorHelper.AddHostedShapeIds(host, -3, 5);
            Assert.Equal(new[] { -3, 5 }, ConnectorHelper.GetHostedShapeIds(host, false));
            // By default the ids come back without their sign; passing false keeps it.
            Assert.Equal(new[] { 3, 5 }, ConnectorHelper.GetHostedShapeIds(host));
            // Adding plain 3 again leaves the stored negative sign in place.
            ConnectorHelper.AddHostedShapeIds(host, 3);
            Assert.Equal(new[] { -3, 5 }, ConnectorHelper.GetHostedShapeIds(host, false));

            var line = Fake(10);
            ConnectorHelper.SetConnectorHostIds(line, 5, 1);
            ConnectorHelper.SetConnectorType(line, ConnectorType.Straight);
            ConnectorHelper.SetConnectorOrientation(line, ConnectorOrientation.Vertical);
            var other = Fake(11);
            // other lists three host ids including 5 and has no type or orientation set; only line
            // is returned as attached to 5.
            ConnectorHelper.SetConnectorHostIds(other, 1, 2, 5);
            Assert.True(ConnectorHelper.IsConnector(line));
            Assert.Equal(ConnectorType.Straight, ConnectorHelper.GetConnectorType(line));
            Assert.Equal(ConnectorOrientation.Vertical, ConnectorHelper.GetConnectorOrientation(line));

            var shapes = OfficeFake.Items<Shapes>(new List<Shape> { host, line, other });
            Assert.Same(line, ConnectorHelper.GetConnectorsAttachedTo(shapes, 5).Single());
            // Both line and other are dropped, so only the host remains.
            Assert.Equal(new[] { host }, ConnectorHelper.ExcludeConnectors(new[] { host, line, other }));
        }
    }
}
