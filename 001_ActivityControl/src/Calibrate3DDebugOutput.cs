/*
 * Turns a packed point cloud (x, y, z per point, with one confidence value per point) into one
 * byte color index per point, for visualization only. Each method walks the points in order and
 * maps height to an index through (z - zMin) * zNormalizeFactor, unless a geometric test picks a
 * fixed index first. The tests are a circle, a ring, a cylinder, a sphere or a plane. Most methods
 * give 255 to points whose confidence is not above zero. The methods share no state, and each
 * returns a new array of numPoints entries.
 */
using System;
using Tools;


namespace ActivityControl
{
    /*
        static methods only for debug and validation and data visualization issues
        for operational application they shouldnt have any function
    */
    public class Calibrate3DDebugOutput
    {
        /// <summary>
        /// Colors by height only; xyz needs at least 3 * numPoints values and conf needs numPoints.
        /// Example: zMin 1.0, zNormalizeFactor 100 and z 1.5 give index 50. Since 255 marks invalid
        /// points, a height that maps to 255 looks the same as an invalid point.
        /// </summary>
        public static byte[] CreateZColoredColorIndices(float[] xyz, float[] conf, int numPoints, float zMin, float zNormalizeFactor)
        {
            byte[] colorIndices = new byte[numPoints];
            for (int i = 0; i < numPoints; i++)
            {
                // Confidence above zero counts as a valid measurement; zero or negative confidence
                // gets 255.
                if (conf[i] > 0)
                {
                    colorIndices[i] = (byte)((xyz[3 * i + 2] - zMin) * zNormalizeFactor);
                }
                else
                {
                    colorIndices[i] = 255;
                }
            }
            return colorIndices;
        }
        /// <summary>
        /// Valid points whose x and y lie strictly inside a circle around (cx, cy) get
        /// inCircleColorIndex. The test ignores z, so the circle acts as a vertical cylinder of
        /// unlimited height.
        /// </summary>
        public static byte[] CreateZColoredRadiusCutOutColorIndices(float[] xyz, float[] conf, int numPoints, float cx, float cy, float radius, byte inCircleColorIndex, float zMin, float zNormalizeFactor)
        {
            byte[] colorIndices = new byte[numPoints];
            // Squared distances are compared to avoid a square root per point. Example: radius 2
            // gives 4, so a point offset by 1.5 in x and 1.5 in y (4.5) falls outside.
            float squaredRadius = radius * radius;
            for (int i = 0; i < numPoints; i++)
            {
                if (conf[i] > 0)
                {
                    float x = xyz[3 * i];
                    float y = xyz[3 * i + 1];

                    if ((x - cx)*(x - cx) + (y - cy)*(y - cy) < squaredRadius)
                    {
                        colorIndices[i] = inCircleColorIndex;
                    }
                    else
                    {
                        float z = xyz[3 * i + 2];
                        colorIndices[i] = (byte)((z - zMin) * zNormalizeFactor);
                    }
                }
                else
                {
                    colorIndices[i] = 255;
                }
            }
            return colorIndices;
        }

        /// <summary>
        /// Uses two concentric circles, and the inner test wins first. Example: radiusInner 1 and
        /// radiusOuter 3 give a point at distance 2 outerCircleColorIndex, while a point at 3 or
        /// beyond gets its height color.
        /// </summary>
        public static byte[] CreateZColoredDoubleRadiusCutOutColorIndices(float[] xyz, float[] conf, int numPoints, float cx, float cy, float radiusInner, byte innerCircleColorIndex, float radiusOuter, byte outerCircleColorIndex, float zMin, float zNormalizeFactor)
        {
            byte[] colorIndices = new byte[numPoints];
            float squaredRadiusInner = radiusInner * radiusInner;
            float squaredRadiusOuter = radiusOuter * radiusOuter;
            for (int i = 0; i < numPoints; i++)
            {
                if (conf[i] > 0)
                {
                    float x = xyz[3 * i];
                    float y = xyz[3 * i + 1];
                    float squaredDistanceToRadiusCenter = (x - cx)*(x - cx) + (y - cy)*(y - cy);
                    if (squaredDistanceToRadiusCenter < squaredRadiusInner)
                    {
                        colorIndices[i] = innerCircleColorIndex;
                    }
                    else if(squaredDistanceToRadiusCenter < squaredRadiusOuter)
                    {
                        colorIndices[i] = outerCircleColorIndex;
                    }
                    else
                    {
                        float z = xyz[3 * i + 2];
                        colorIndices[i] = (byte)((z - zMin) * zNormalizeFactor);
                    }
                }
                else
                {
                    colorIndices[i] = 255;
                }
            }
            return colorIndices;
        }

        /// <summary>
        /// Unlike the other methods, this one colors valid points only by the circle test and never
        /// by height. Points without confidence get a height color when they lie inside a cylinder
        /// around (cx, cy), and 255 otherwise.
        /// </summary>
        static public byte[] CreateCylinderColoredColorIndices
        (
            float[] xyz,
            float[] conf,
            int numPoints,
            float cx,
            float cy,
            float radius,
            byte inCircleColorIndex,
            byte notInCircleColorIndex,
            float cylinderCenterZ,
            float cylinderRadius,
            float cylinderHeight,
            float zMin,
            float zNormalizeFactor
        )
        {
            byte[] colorIndices = new byte[numPoints];
            float squaredRadius = radius * radius;
            float squaredCylinderRadius = cylinderRadius * cylinderRadius;
            for (int i = 0; i < numPoints; i++)
            {
                float x = xyz[3 * i];
                float y = xyz[3 * i + 1];
                // The distance is computed before the confidence branch because both branches use
                // it.
                float squaredDistanceToRadiusCenter = (x - cx)*(x - cx) + (y - cy)*(y - cy);
                if (conf[i] > 0)
                {
                    if(squaredDistanceToRadiusCenter < squaredRadius)
                    {
                        colorIndices[i] = inCircleColorIndex;
                    }
                    else
                    {
                        colorIndices[i] = notInCircleColorIndex;
                    }
                }
                else
                {
                    float z = xyz[3 * i + 2];                
                    // cylinderHeight is compared with the absolute offset from cylinderCenterZ, so
                    // it acts as a half-height. Example: center 10 and height 2 accept z strictly
                    // between 8 and 12.
                    if(squaredDistanceToRadiusCenter < squaredCylinderRadius && Math.Abs(z - cylinderCenterZ) < cylinderHeight)
                    {
                        colorIndices[i] = (byte)((z - zMin) * zNormalizeFactor);
                    }
                    else
                    {
                        colorIndices[i] = 255;
                    }
                    
                }
            }
            return colorIndices;
        }

        /// <summary>
        /// Tests each valid point first against a sphere around (cx, cy, cz), then against a plane
        /// band, and otherwise falls back to height color. normals holds one packed normal per
        /// point, laid out like xyz.
        /// </summary>
        static public byte[] CreatePlaneColoredColorIndices
        (
            float[] xyz,
            float[] conf,
            float[] normals,
            int numPoints,
            float cx,
            float cy,
            float cz,
            float radius,
            byte inCircleColorIndex,
            float planeEqX, 
            float planeEqY, 
            float planeEqZ, 
            float planeEqD,
            float residualLowerThreshold, 
            float residualUpperThreshold,
            float planeRadiusInner,
            float planeRadiusOuter,
            float minCosAngle,
            byte inPlaneColorIndex,
            float zMin,
            float zNormalizeFactor
        )
        {
            byte[] colorIndices = new byte[numPoints];
            float squaredRadius = radius * radius;
            float squaredRadiusInner = planeRadiusInner * planeRadiusInner;
            float squaredRadiusOuter = planeRadiusOuter * planeRadiusOuter;
            for (int i = 0; i < numPoints; i++)
            {
                if (conf[i] > 0)
                {
                    float x = xyz[3 * i];
                    float y = xyz[3 * i + 1];
                    float z = xyz[3 * i + 2];
                    float squaredDistanceToSphereCenter = (x - cx)*(x - cx) + (y - cy)*(y - cy) + (z - cz)*(z - cz);
                    // Signed residual of the plane equation in the form n·p = d; a point on the
                    // plane gives zero.
                    float residualToPlane = planeEqX * x + planeEqY * y + planeEqZ * z - planeEqD;
                    // Dot product of the plane normal with the point normal, which is the cosine
                    // of their angle when both have unit length. Requiring it above minCosAngle
                    // keeps only surfaces that face like the plane.
                    float cosAngleToPlaneNormal = planeEqX * normals[3 * i] + planeEqY * normals[3 * i + 1] + planeEqZ * normals[3 * i + 2];

                    
                    if(squaredDistanceToSphereCenter < squaredRadius)
                    {
                        // Points inside the sphere get the fixed index 251 rather than a parameter
                        // value.
                        colorIndices[i] = 251;
                    }
                    else if
                    (
                        residualToPlane > residualLowerThreshold && 
                        residualToPlane < residualUpperThreshold &&
                        squaredDistanceToSphereCenter > squaredRadiusInner &&
                        squaredDistanceToSphereCenter < squaredRadiusOuter &&
                        cosAngleToPlaneNormal > minCosAngle
                    )
                    {
                        // A point counts as in-plane only if all five tests hold: residual
                        // strictly between the two thresholds, squared distance strictly between
                        // the inner and outer plane radii squared, and normal agreement.
                        colorIndices[i] = inPlaneColorIndex;
                    }
                    else
                    {
                        colorIndices[i] = (byte)((xyz[3 * i + 2] - zMin) * zNormalizeFactor);
                    }
                }
                else
                {
                    colorIndices[i] = 255;
                }
            }
            return colorIndices;
        }
    }
}
