/*
 * Builds a tree of bounding volumes from XML and defines what every volume offers: a point
 * containment test, a centre and an in-place translation. parseBoundingVolume dispatches on the
 * element name. For intersections and unions it recurses into the children and folds them pairwise
 * into CombinedBoundingVolume nodes. Leaf shapes read their numbers with the invariant culture and
 * multiply every coordinate and length by 1000, while half-space normals are read unscaled. An
 * unsupported element name throws an XmlException.
 */
using SO_Math;
using SO_Text;
using System;
using System.Linq;
using System.Xml;

namespace RaltaTor
{
    public abstract class BoundingVolume
    {
        /// <summary>
        /// Starts from an OmegaBoundingVolume, which contains every point, so an intersection or
        /// unification element with no children yields a volume that accepts everything.
        /// </summary>
        public static BoundingVolume parseBoundingVolume(XmlNode xmlBoundingVolume)
        {
            BoundingVolume boundingVolume = new OmegaBoundingVolume();
            if (xmlBoundingVolume.Name == "BoundingVolumeIntersection")
            {
                XmlNodeList childNodes = xmlBoundingVolume.ChildNodes;
                if (0 != childNodes.Count)
                {
                    // A single child is returned as it is, without wrapping it in a combination.
                    if (1 == childNodes.Count)
                    {
                        boundingVolume = parseBoundingVolume(childNodes[0]);
                    }
                    else if (2 <= childNodes.Count)
                    {
                        BoundingVolume boundingVolume1 = parseBoundingVolume(childNodes[0]);
                        BoundingVolume boundingVolume2 = parseBoundingVolume(childNodes[1]);
                        boundingVolume = intersection(boundingVolume1, boundingVolume2);
                        // Folds the remaining children from the left, so children A, B, C become
                        // intersection(intersection(A, B), C), and a point must lie in all three.
                        for (int i = 2; i < childNodes.Count; ++i)
                        {
                            BoundingVolume boundingVolume3 = parseBoundingVolume(childNodes[i]);
                            boundingVolume = intersection(boundingVolume, boundingVolume3);
                        }
                    }
                }
            }
            else if (xmlBoundingVolume.Name == "BoundingVolumeUnification")
            {
                XmlNodeList childNodes = xmlBoundingVolume.ChildNodes;
                if (0 != childNodes.Count)
                {
                    if (1 == childNodes.Count)
                    {
                        boundingVolume = parseBoundingVolume(childNodes[0]);
                    }
                    else if (2 <= childNodes.Count)
                    {
                        BoundingVolume boundingVolume1 = parseBoundingVolume(childNodes[0]);
                        BoundingVolume boundingVolume2 = parseBoundingVolume(childNodes[1]);
                        boundingVolume = unification(boundingVolume1, boundingVolume2);
                        // Same left fold as for intersections, but here a point only needs to lie
                        // in at least one child.
                        for (int i = 2; i < childNodes.Count; ++i)
                        {
                            BoundingVolume boundingVolume3 = parseBoundingVolume(childNodes[i]);
                            boundingVolume = unification(boundingVolume, boundingVolume3);
                        }
                    }
                }
            }
            else if (xmlBoundingVolume.Name == "AxisAlignedMinMaxBoundingBox")
            {
                // Each bound passes an infinite fallback text to SO_XML.GetSubNodeInnerText. With
                // the invariant culture, float.Parse reads "Infinity" and "-Infinity" as
                // infinities, and 1000 times an infinity stays infinite, so the box can be open on
                // any side.
                var minX = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MinX", "-Infinity"), System.Globalization.CultureInfo.InvariantCulture);
                var maxX = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MaxX", "Infinity"), System.Globalization.CultureInfo.InvariantCulture);
                var minY = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MinY", "-Infinity"), System.Globalization.CultureInfo.InvariantCulture);
                var maxY = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MaxY", "Infinity"), System.Globalization.CultureInfo.InvariantCulture);
                var minZ = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MinZ", "-Infinity"), System.Globalization.CultureInfo.InvariantCulture);
                var maxZ = 1000 * float.Parse(SO_XML.GetSubNodeInnerText(xmlBoundingVolume, "MaxZ", "Infinity"), System.Globalization.CultureInfo.InvariantCulture);

                var min = new Point3D(minX, minY, minZ);
                var max = new Point3D(maxX, maxY, maxZ);
                boundingVolume = new AxisAlignedBoundingBox(min, max);
            }
            else if (xmlBoundingVolume.Name == "AxisAlignedCenteredBoundingBox")
            {
                // Unlike the min/max form, every child element here is required: a missing one
                // makes SelectSingleNode return null and the InnerText access throw.
                var centerX = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterX").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerY = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterY").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerZ = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterZ").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                // RadiusX, RadiusY and RadiusZ give the half extents along each axis and must all
                // be present and parse.
                var radiusX = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("RadiusX").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var radiusY = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("RadiusY").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var radiusZ = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("RadiusZ").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                // createCenteredAABB treats the radii as half extents, so CenterX 1 and RadiusX
                // 0.5 give X bounds of 500 and 1500 after scaling.
                boundingVolume = AxisAlignedBoundingBox.createCenteredAABB(new Point3D(centerX, centerY, centerZ), radiusX, radiusY, radiusZ);
            }
            else if (xmlBoundingVolume.Name == "AxisAlignedBoundingCylinder")
            {
                var centerX = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterX").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerY = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterY").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerZ = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterZ").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                // Height is the full height; the cylinder halves it, so the shape spans centreZ ±
                // height/2 along Z.
                var height = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("Height").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var radius = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("Radius").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                boundingVolume = new AxisAlignedBoundingCylinder(new Point3D(centerX, centerY, centerZ), height, radius);
            }
            else if (xmlBoundingVolume.Name == "BoundingHalfSpace")
            {
                float posX = 1000 * float.Parse(
                    xmlBoundingVolume.SelectSingleNode("PositionX").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);
                float posY = 1000 * float.Parse(
                    xmlBoundingVolume.SelectSingleNode("PositionY").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);
                float posZ = 1000 * float.Parse(
                    xmlBoundingVolume.SelectSingleNode("PositionZ").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);

                var position = new Point3D(posX, posY, posZ);

                // The normal is not multiplied by 1000 because Hyperplane divides it by its own
                // length, so only its direction matters.
                float normX = float.Parse(
                    xmlBoundingVolume.SelectSingleNode("NormalX").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);
                float normY = float.Parse(
                    xmlBoundingVolume.SelectSingleNode("NormalY").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);
                float normZ = float.Parse(
                    xmlBoundingVolume.SelectSingleNode("NormalZ").InnerText,
                    System.Globalization.CultureInfo.InvariantCulture);

                var normal = new Vector3D(normX, normY, normZ);

                boundingVolume = new BoundingHalfSpace(new Hyperplane(position, normal));
            }
            else if (xmlBoundingVolume.Name == "BoundingSphere")
            {
                var centerX = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterX").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerY = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterY").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                var centerZ = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("CenterZ").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                // The radius gets the same factor of 1000 as the centre, so both share one scale.
                var radius = 1000 * float.Parse(xmlBoundingVolume.SelectSingleNode("Radius").InnerText, System.Globalization.CultureInfo.InvariantCulture);

                boundingVolume = new BoundingSphere(new Point3D(centerX, centerY, centerZ), radius);
            }
            else
                throw new XmlException("Failed to read SystemSettings.xml: BoundingVolume with name " + xmlBoundingVolume.Name + " not supported.");

            return boundingVolume;
        }

        /// <summary>
        /// Builds a lazy combination: no geometry is merged, and each later containment test asks
        /// both operands and ORs the results.
        /// </summary>
        public static BoundingVolume unification(BoundingVolume a, BoundingVolume b)
        {
            return new CombinedBoundingVolume(a, b, (bool x, bool y) => (x || y));
        }

        /// <summary>
        /// Same as unification but with AND, so a point must be inside both operands.
        /// </summary>
        public static BoundingVolume intersection(BoundingVolume a, BoundingVolume b)
        {
            return new CombinedBoundingVolume(a, b, (bool x, bool y) => (x && y));
        }

        /// <summary>
        /// Shapes from parseBoundingVolume hold coordinates already multiplied by 1000, so points
        /// tested against them need the same scale.
        /// </summary>
        public abstract bool isInside(float point_x, float point_y, float point_z);

        public abstract Point3D getCenter();

        /// <summary>
        /// The implementations shown move their stored Point3D objects in place, while
        /// OmegaBoundingVolume ignores the call.
        /// </summary>
        public abstract void translate(Vector3D translationVector);
    }
}
