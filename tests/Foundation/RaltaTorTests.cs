/*
 * Tests parse bounding volumes from XML settings and check which points they hold, then check
 * Point3D equality, rotation, and the text round trip of SimpleTrafo. Parse loads a string into an
 * XmlDocument and passes its root element to parseBoundingVolume, so each XML test depends on the
 * element's name choosing the volume type.
 */
using System.Linq;
using System.Xml;
using RaltaTor;
using Xunit;

namespace Activity.Tests.Foundation
{
    public class RaltaTorTests
    {
        private static BoundingVolume Parse(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return BoundingVolume.parseBoundingVolume(document.DocumentElement);
        }

        [Fact]
        public void BoundingBoxFromSettingsIsInMillimetresAndOpenWhereALimitIsMissing()
        {
            var box = Parse("<AxisAlignedMinMaxBoundingBox><MinX>0</MinX><MaxX>0.01</MaxX></AxisAlignedMinMaxBoundingBox>");
            // The expected results mean MaxX 0.01 becomes 10 in isInside's units. So x = 5 lies
            // inside and x = 20 outside, while Y and Z have no limits, so ±1e6 passes.
            Assert.True(box.isInside(5, 1e6f, -1e6f));
            Assert.False(box.isInside(20, 0, 0));
        }

        [Fact]
        public void IntersectionHoldsOnlyPointsInsideEveryChild()
        {
            var volume = Parse("<BoundingVolumeIntersection>"
                + "<BoundingSphere><CenterX>0</CenterX><CenterY>0</CenterY><CenterZ>0</CenterZ><Radius>0.01</Radius></BoundingSphere>"
                + "<BoundingHalfSpace><PositionX>0</PositionX><PositionY>0</PositionY><PositionZ>0</PositionZ>"
                + "<NormalX>0</NormalX><NormalY>0</NormalY><NormalZ>1</NormalZ></BoundingHalfSpace>"
                + "</BoundingVolumeIntersection>");
            // Both points lie in the sphere of radius 10 but on opposite sides of the plane
            // through the origin. Comparing them only asserts that one is kept and one refused,
            // not which side the normal keeps.
            Assert.NotEqual(volume.isInside(0, 0, 5), volume.isInside(0, 0, -5));
            // At z = ±50 the point is outside the sphere, so the intersection refuses it whatever
            // the half-space says.
            Assert.False(volume.isInside(0, 0, 50));
            Assert.False(volume.isInside(0, 0, -50));
        }

        [Fact]
        public void CenteredBoxKeepsARadiusPerAxis()
        {
            var box = Parse("<AxisAlignedCenteredBoundingBox><CenterX>0</CenterX><CenterY>0</CenterY><CenterZ>0</CenterZ>"
                + "<RadiusX>0.01</RadiusX><RadiusY>0.001</RadiusY><RadiusZ>0.001</RadiusZ></AxisAlignedCenteredBoundingBox>");
            // RadiusX 0.01 gives 10 along X, while RadiusY 0.001 gives 1, so y = 5 falls outside.
            Assert.True(box.isInside(5, 0, 0));
            Assert.False(box.isInside(0, 5, 0));
        }

        [Fact]
        public void UnknownVolumeIsRefused()
        {
            // An element name that matches no volume type has to raise XmlException, not return
            // null.
            Assert.Throws<XmlException>(() => Parse("<BoundingPyramid/>"));
        }

        [Fact]
        public void PointsEqualWithinFloatNoiseOnly()
        {
            // A difference of 1e-7 counts as equal and one of 1e-3 does not, which puts the
            // tolerance between the two.
            Assert.True(new Point3D(1, 2, 3) == new Point3D(1.0000001f, 2, 3));
            Assert.False(new Point3D(1, 2, 3) == new Point3D(1.001f, 2, 3));
        }

        [Fact]
        public void PointRotatedByNoAngleAboutAPivotStaysPut()
        {
            var point = new Point3D(2, 0, 0);
            // A zero angle about pivot (1,0,0) must leave (2,0,0) unchanged; ToString is the
            // failure message.
            point.Rotate(new Point3D(1, 0, 0), new RotationMatrix3D(new Vector3D(0, 0, 1), 0));
            Assert.True(point == new Point3D(2, 0, 0), point.ToString());
        }

        [Fact]
        public void AxisTrafoTextIsReadBackWholeAndTextThatIsNoNumberIsRefused()
        {
            // The axes' trafos are kept as ToString writes them (AxesFuncs.SetFineMatrix) and read with the text constructor.
            var axis = new double[] { 0, 0, 1, 0, 1, 0, 0, 0, 0, 1, 0, 15, 0, 0, 0, 1 };
            // The 16 values of a 4×4 matrix, including the 15 in a translation slot, must read
            // back unchanged.
            var read = new SimpleTrafo(new SimpleTrafo(axis).ToString());
            Assert.Equal(axis, Enumerable.Range(0, 16).Select(i => read[i]));
            // One entry that is no number must fail the whole text with FormatException.
            Assert.Throws<System.FormatException>(() => new SimpleTrafo("1;0;0;0;0;1;0;0;0;0;1;0;0;0;0;one"));
        }
    }
}
