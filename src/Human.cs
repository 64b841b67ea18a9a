/*
 * Static helpers that build simple human figures for scale and clearance checks. GetBrepHuman
 * assembles capped cylinders for legs and torso, a sphere for the head and pipes for the arms, all
 * sized from the height and two body ratios. GetMeshHuman uses its own fixed proportions and
 * builds every limb from CreateTaperedTube plus an icosphere head, then smooths each mesh.
 * GetExampleHumanMetaballs returns a fixed set of spheres with no inputs. No state is shared
 * between the methods.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Nautilus
{
    public static class Human
    {
        /// <summary>
        /// Get a Human, with good width for the MEP
        /// </summary>
        /// <param name="Height">Height of the person in the same unit as the Rhino file (generally mm)</param>
        /// <param name="ArmAngle">Angle of the arms</param>
        /// <param name="TorsoRatio">Ratio over height of the torso</param>
        /// <param name="LegRatio">Ratio over height of the legs</param>
        /// <returns>List of Breps</returns>
        public static List<Brep> GetBrepHuman(double Height, double ArmAngle, double TorsoRatio = 0.28, double LegRatio = 0.5)
        {
            // A zero or negative height falls back to 1800, which makes scale exactly 1.
            if (Height <= 0) Height = 1800.0;
            // Returns null rather than an empty list, so callers must check for null when a ratio
            // is zero or negative.
            if (TorsoRatio <= 0 || LegRatio <= 0) return null;

            // Base dimensions for 1.8m person
            double scale = Height / 1800.0;
            // Fixed sizes scale with height, e.g. Height 900 gives scale 0.5, headR 45, torsoR 70,
            // legR 35, armL 275 and armR 25.
            double headR = 90.0 * scale;

            // Torso and leg lengths come from the ratios, not the scale: Height 1800 with the
            // defaults gives torsoL 504 and legL 900.
            double torsoL = Height * TorsoRatio;
            double torsoR = 140.0 * scale;

            double legL = Height * LegRatio;
            double legR = 70.0 * scale;

            double armL = 550.0 * scale;
            double armR = 50.0 * scale;

            // With the defaults this is 900 + 504 × 0.82 = 1313.28, so the arms attach below the
            // torso top at 1404.
            double shoulderZ = legL + torsoL * 0.82;

            List<Brep> breps = new List<Brep>();

            // --- Legs (two cylinders)
            var legPlaneL = new Plane(new Point3d(-90 * scale, 0, 0), Vector3d.ZAxis);
            // Legs stand on z = 0, rise along +Z to legL and sit 90 × scale either side of the Y
            // axis.
            var legCylL = new Cylinder(new Circle(legPlaneL, legPlaneL.Origin, legR), legL);

            // Capped at both ends so each part is a closed solid; a null conversion is skipped, so
            // the list can hold fewer than six breps.
            Brep legBrepL = legCylL.ToBrep(true, true);
            if (legBrepL != null) breps.Add(legBrepL);

            var legPlaneR = new Plane(new Point3d(90 * scale, 0, 0), Vector3d.ZAxis);
            var legCylR = new Cylinder(new Circle(legPlaneR, legPlaneR.Origin, legR), legL);

            Brep legBrepR = legCylR.ToBrep(true, true);
            if (legBrepR != null) breps.Add(legBrepR);

            // --- Torso (cylinder)
            var torsoCenter = new Point3d(0, 0, legL);
            // The torso starts where the legs end, at z = legL, and is centred on the Z axis.
            var torsoPlane = new Plane(torsoCenter, Vector3d.ZAxis);
            var torsoCyl = new Cylinder(new Circle(torsoPlane, torsoPlane.Origin, torsoR), torsoL);
            Brep torsoBrep = torsoCyl.ToBrep(true, true);
            if (torsoBrep != null) breps.Add(torsoBrep);

            // --- Head (sphere)
            var headCenter = new Point3d(0, 0, legL + torsoL + headR * 0.4);
            // The head centre sits 0.4 × headR above the torso top, so the sphere overlaps the
            // torso by 0.6 × headR; with defaults it spans z 1350 to 1530.
            var sphere = new Sphere(headCenter, headR);
            Brep headBrep = sphere.ToBrep();
            if (headBrep != null) breps.Add(headBrep);

            // --- Arms (two pipes)
            // Convert angle in radians
            double radAngle = ArmAngle * Math.PI / 180.0;
            // Degrees are converted to radians first. ArmAngle 0 gives direction (0, 0, 1),
            // straight up; 90 gives horizontal outward; 180 gives (0, 0, -1), straight down.
            double sinA = Math.Sin(radAngle);
            double cosA = Math.Cos(radAngle);

            // Arm direction: arm starts at shoulder position and goes down at arm angle
            // For left arm (negative X), we go diagonally down
            var shoulderLeft = new Point3d(-torsoR * 0.9, 0, shoulderZ);
            // The left arm uses -sinA so both arms swing away from the body symmetrically across
            // the YZ plane.
            var armDirLeft = new Vector3d(-sinA, 0, cosA);
            armDirLeft.Unitize();
            var armEndLeft = shoulderLeft + armDirLeft * armL;

            var armLinLeftLine = new Line(shoulderLeft, armEndLeft);
            // Pipe with small radius
            Brep[] pipesL = Brep.CreatePipe(armLinLeftLine.ToNurbsCurve(), armR, false, PipeCapMode.Flat, true, 0.1, 0.01);
            if (pipesL != null && pipesL.Length > 0) breps.Add(pipesL[0]);

            // For right arm (positive X)
            var shoulderRight = new Point3d(torsoR * 0.9, 0, shoulderZ);
            var armDirRight = new Vector3d(sinA, 0, cosA);
            armDirRight.Unitize();
            var armEndRight = shoulderRight + armDirRight * armL;

            var armLinRightLine = new Line(shoulderRight, armEndRight);
            Brep[] pipesR = Brep.CreatePipe(armLinRightLine.ToNurbsCurve(), armR, false, PipeCapMode.Flat, true, 0.1, 0.01);
            if (pipesR != null && pipesR.Length > 0) breps.Add(pipesR[0]);

            return breps;
        }

        /// <summary>
        /// Get nice Meshes based of the Human geometry from GetBrepHuman
        /// </summary>
        /// <param name="Height">Height of the human</param>
        /// <param name="ArmAngleDeg">Angle of the arm</param>
        /// <returns>Meshes</returns>
        public static List<Mesh> GetMeshHuman(double Height, double ArmAngleDeg)
        {
            // Same height fallback as GetBrepHuman, but proportions here are fixed constants, not
            // ratios.
            if (Height <= 0) Height = 1800.0;
            double scale = Height / 1800.0;
            double headR = 95 * scale;
            double torsoL = 520 * scale;
            double torsoR = 110 * scale;
            double legsL = 160 * scale;
            // legsR is used as the leg tube height and as the torso base height (920 at scale 1),
            // while armR and armL serve as the leg tube's base and top radii.
            double legsR = 920 * scale;
            double armL = 90 * scale, armR = 60 * scale;
            double shoulderZ = 580 * scale;
            double armSegTop = 65 * scale, armSegBot = 45 * scale;

            // At scale 1 this is 920 + 520 × 0.78 = 1325.6; it sets the shoulder height for both
            // arms.
            double torsoTopZ = legsR + torsoL * 0.78;
            List<Mesh> meshes = new List<Mesh>();

            // s takes only -1 and +1, mirroring each leg or arm across the YZ plane.
            for (int s = -1; s <= 1; s += 2)
            {
                // Each leg runs along +Z from z = 0 to 920 × scale, with radius 60 × scale at the
                // floor and 90 × scale at the top.
                Mesh leg = CreateTaperedTube(new Point3d(s * 90 * scale, 0, 0), armR, armL, legsR, 10, Vector3d.Zero);
                meshes.Add(leg);
            }

            // The torso starts at the top of the legs with radius 160 × scale at the base,
            // narrowing to 110 × scale over 520 × scale.
            Mesh torso = CreateTaperedTube(new Point3d(0, 0, legsR), legsL, torsoR, torsoL, 12, Vector3d.Zero);
            meshes.Add(torso);

            // Head centre is 920 + 520 + 57 = 1497 at scale 1, so the sphere reaches 1592.
            Sphere sphere = new Sphere(new Point3d(0, 0, legsR + torsoL + headR * 0.6), headR);
            Mesh head = Mesh.CreateIcoSphere(sphere, 2);
            meshes.Add(head);

            double rad = ArmAngleDeg * Math.PI / 180.0;
            double sinA = Math.Sin(rad), cosA = Math.Cos(rad);

            for (int s = -1; s <= 1; s += 2)
            {
                // Shoulders sit at x = ±99 × scale (0.9 × torsoR) and at torsoTopZ.
                Point3d shoulder = new Point3d(s * torsoR * 0.9, 0, torsoTopZ);
                Vector3d armDir = new Vector3d(s * sinA, 0, cosA);
                armDir.Unitize();
                // Each of the two arm segments is 580 × 0.52 = 301.6 at scale 1; shoulderTop is
                // where the first segment ends and the second begins.
                double upperLength = shoulderZ * 0.52;
                Point3d shoulderTop = shoulder + armDir * upperLength;

                Mesh arm = null, upper = null;
                // The segments taper 65 → 45 and then 45 → 31.5 (× scale) along the same
                // direction, so the second continues from the first without a gap.
                arm = CreateTaperedTube(shoulder, armSegTop, armSegBot, upperLength, 10, armDir * upperLength);
                upper = CreateTaperedTube(shoulderTop, armSegBot, armSegBot * 0.7, upperLength, 10, armDir * upperLength);
                meshes.Add(arm);
                meshes.Add(upper);
            }

            foreach (var m in meshes)
            {
                // One smoothing pass with factor 0.4 on all axes, with boundary vertices held
                // fixed. Normals are recomputed afterwards because smoothing can move vertices.
                m.Smooth(0.4, true, true, true, true, SmoothingCoordinateSystem.World);
                m.Normals.ComputeNormals();
            }

            return meshes;
        }
        /// <summary>
        /// Metaball for simple person with angle down of arms and legs
        /// </summary>
        /// <returns>List of Spheres</returns>
        public static List<Sphere> GetExampleHumanMetaballs()
        {
            // Fixed coordinates with Y as the vertical axis, unlike the Z-up figures above, and
            // with no scaling. The figure stands about 1.8 units tall, with the lowest spheres
            // reaching below y = 0.
            return new List<Sphere>
            {
                // --- Head (slightly elongated) ---
                new Sphere(new Point3d(0, 1.68, 0), 0.12),
                new Sphere(new Point3d(0, 1.52, 0), 0.09),

                // --- Torso (stretched down) ---
                new Sphere(new Point3d(0, 1.35, 0), 0.22),
                new Sphere(new Point3d(0, 1.10, 0), 0.20),
                new Sphere(new Point3d(0, 0.92, 0), 0.18),

                // --- Shoulders (same level, slightly out) ---
                new Sphere(new Point3d(-0.18, 1.45, 0), 0.11),
                new Sphere(new Point3d(+0.18, 1.45, 0), 0.11),

                // --- Upper arms ---
                new Sphere(new Point3d(-0.28, 1.30, 0), 0.09),
                new Sphere(new Point3d(-0.35, 1.10, 0), 0.08),

                new Sphere(new Point3d(0.28, 1.30, 0), 0.09),
                new Sphere(new Point3d(0.35, 1.10, 0), 0.08),

                // --- Lower arms ---
                new Sphere(new Point3d(-0.38, 0.80, 0), 0.07),
                new Sphere(new Point3d(-0.38, 0.55, 0), 0.065),

                new Sphere(new Point3d(0.38, 0.80, 0), 0.07),
                new Sphere(new Point3d(0.38, 0.55, 0), 0.065),

                // --- Hands ---
                new Sphere(new Point3d(-0.38, 0.35, 0), 0.06),
                new Sphere(new Point3d(0.38, 0.35, 0), 0.06),

                // --- Upper legs ---
                new Sphere(new Point3d(-0.15, 0.85, 0), 0.14),
                new Sphere(new Point3d(0.15, 0.85, 0), 0.14),

                // --- Lower legs ---
                new Sphere(new Point3d(-0.15, 0.60, 0), 0.12),
                new Sphere(new Point3d(-0.15, 0.35, 0), 0.10),

                new Sphere(new Point3d(0.15, 0.60, 0), 0.12),
                new Sphere(new Point3d(0.15, 0.35, 0), 0.10),

                // --- Feet ---
                new Sphere(new Point3d(-0.12, 0.20, 0), 0.09),
                new Sphere(new Point3d(-0.10, 0.05, 0), 0.08),

                new Sphere(new Point3d(0.12, 0.20, 0), 0.09),
                new Sphere(new Point3d(0.10, 0.05, 0), 0.08),

                new Sphere(new Point3d(-0.12, -0.05, 0.05), 0.09),
                new Sphere(new Point3d(0.12, -0.05, 0.05), 0.09),
            };
        }

        // Helper for creating smooth, tapered tubes for organic segments
        internal static Mesh CreateTaperedTube(Point3d basePt, double baseR, double topR, double height, int sides, Vector3d dir)
        {
            // The else covers only Unitize; dir *= height runs in both cases. A zero dir therefore
            // becomes (0, 0, height), and any other dir becomes a vector of length height along
            // its own direction.
            if (dir == Vector3d.Zero) dir = Vector3d.ZAxis;
            else dir.Unitize(); dir *= height;
            Point3d topPt = basePt + dir;
            Mesh m = new Mesh();
            for (int i = 0; i < sides; i++)
            {
                double theta = (2 * Math.PI * i) / sides;
                double cosT = Math.Cos(theta), sinT = Math.Sin(theta);
                // Vertices alternate between the base ring (even index 2i) and the top ring (odd
                // index 2i + 1). Ring offsets always lie in the world XY plane, so a tilted tube
                // still has horizontal end rings, sheared along dir.
                m.Vertices.Add(basePt + new Vector3d(cosT * baseR, sinT * baseR, 0));
                m.Vertices.Add(topPt + new Vector3d(cosT * topR, sinT * topR, 0));
            }
            for (int i = 0; i < sides; i++)
            {
                // The modulo wraps the last quad back to the first pair; with sides = 10, i = 9
                // gives the face (18, 19, 1, 0). The ends get no caps, so the tube stays open, and
                // sides = 0 yields an empty mesh.
                int idx0 = i * 2, idx1 = ((i + 1) % sides) * 2;
                m.Faces.AddFace(idx0, idx0 + 1, idx1 + 1, idx1);
            }
            m.Normals.ComputeNormals();
            m.Compact();
            return m;
        }
    }
}
