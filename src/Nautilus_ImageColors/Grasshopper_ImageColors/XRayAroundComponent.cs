/*
 * Simulates an X-ray projection onto a screen mesh. For every screen vertex it casts a line along
 * the vertex normal through each object mesh and adds up the material thickness found on that
 * line. Objects are converted to meshes and handled one after another. Within each mesh the screen
 * vertices run in parallel, and each adds its thickness for that mesh to its own slot of a shared
 * per-vertex array. The measuring rule comes from the Measure input, except that open meshes
 * switch from the true-solid rule to the surfacic one. The summed thicknesses colour the screen
 * through a gradient and are also output as numbers, passed through the licence helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

using ELDEREX;
using Grasshopper;
using Grasshopper.Kernel.Parameters;

namespace Nautilus
{
    public class XRayAroundComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component;
        /// <summary>
        /// Index of the gradient input, kept at registration so SolveInstance can look up what
        /// feeds that input.
        /// </summary>
        int inputGradient;

        #region Constructor
        public XRayAroundComponent()
          : base("X-Ray Around", "X-RayAround",
              "X-Ray using a mesh vertex and normal as source",
              "Nautilus", "ImageColors")
        {
        }
        #endregion

        #region Properties
        public override GH_Exposure Exposure => GH_Exposure.primary;
        #endregion Properties

        #region Inputs and Outputs
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used to generate the X Ray image, it is better to use just mesh as inputs because inside meshing could be long", GH_ParamAccess.list);
            pManager.AddMeshParameter("Screen", "Mscr", "Screen as Mesh, if you want an Image, it must be a Plane Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Default Thickness", "Th", "Default thickness is mesh is not solid or considered as this", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Measure", "M", "0: for true solid and if no problem with IsInside function, 1 : consider mesh as a solid: 2 measure distance between first and last points, 3 : count the number of intersections and multiply by thickness 4 : Consider the object surfacic and use the normal to estimate the thickness (max 4*thickness) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.1);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default GreyScale", GH_ParamAccess.item);

            // The thickness, measure, tolerance and gradient inputs may be left empty, in which
            // case the defaults set in SolveInstance apply.
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[inputGradient].Optional = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("X Ray", "Xray", "X ray image as Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thicknesses", "Wv", "Object total thickness, one value for each Screen vertex", GH_ParamAccess.list);
        }
        #endregion

        #region Methods To Solve
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;
            GrasshopperDocument = OnPingDocument();

            // A low licence level only adds an error message here. Solving continues, and the
            // thickness output goes through the licence helper at the end.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }
            List<IGH_GeometricGoo> ggoos = new List<IGH_GeometricGoo>();
            List<Mesh> meshes = new List<Mesh>();

            if (!DA.GetDataList(0, ggoos))
                return;

            // count maps each input index to its mesh position, or -1 if the item did not convert,
            // the same way as in the screen component.
            int[] count = new int[ggoos.Count];
            List<int> indices = new List<int>();
            int n = 0;
            for (int i = 0; i < ggoos.Count; i++)
            {
                count[i] = -1;
                Mesh mesh_i = null;
                if (GH_Convert.ToMesh(ggoos[i], ref mesh_i, GH_Conversion.Both))
                {
                    count[i] = n;
                    indices.Add(i);
                    meshes.Add(mesh_i);
                    n++;
                }
            }

            if (meshes == null || meshes.Count == 0)
                return;

            // The merged mesh is used only for the bounding box that sizes the rays. Thickness is
            // measured on each mesh separately so each can use its own method.
            Mesh meshInput = new Mesh();
            meshInput.Append(meshes);

            Mesh meshScreen = null;
            if (!DA.GetData(1, ref meshScreen))
                return;

            double defaultThickness = 1.0;
            DA.GetData(2, ref defaultThickness);

            int method = 1;
            int inputMethod = 3;
            if (Component.Params.Input[inputMethod].SourceCount == 0)
                InputTools.List(ref Component, ref GrasshopperDocument, inputMethod, 11f, new List<string> { "True solid and if no problem with IsInside function",
                    "Consider mesh as a solid", "Distance between first and last point", "Count the number of intersections and multiply by thickness", "Consider the object as Surfacic" });
            DA.GetData(inputMethod, ref method);

            double tolerance = 0.1;
            DA.GetData(4, ref tolerance);

            GH_Gradient gradient = GH_Gradient.GreyScale();
            // A gradient editor's gradient is read straight from the document object feeding the
            // input. Any other source is read as a wrapped object and cast; if the cast fails,
            // greyscale is used, and if no data arrives the component stops without output.
            if (Params.Input[inputGradient].Sources.Count > 0) // grasshopper
            {
                // GetTopLevel finds the object that owns the source parameter, which is the one
                // checked for being a gradient control.
                System.Guid guid = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;
                IGH_DocumentObject gh_obj = GrasshopperDocument.FindObject(guid, true);

                // gradient provided by a gradient editor
                if (gh_obj is GH_GradientControl ghCol && ghCol.Gradient != null)
                {
                    gradient = ghCol.Gradient;
                }
                else
                {

                    GH_ObjectWrapper ghcolorWrapper = null;
                    if (!DA.GetData(inputGradient, ref ghcolorWrapper))
                        return;

                    if (!ghcolorWrapper.CastTo(ref gradient))
                        gradient = GH_Gradient.GreyScale();
                }
            }
            double[] tab_distances = new double[meshScreen.Vertices.Count];

            BoundingBox objectBbox = meshInput.GetBoundingBox(true);
            BoundingBox screenBbox = meshScreen.GetBoundingBox(true);
            // Upper bound on how far the objects can be from any screen vertex: the distance
            // between the box centres plus both diagonals. For example, centres 10 apart with
            // diagonals 5 and 3 give 18, so each ray runs 18 units each way.
            double maxDistance = objectBbox.Center.DistanceTo(screenBbox.Center) + objectBbox.Diagonal.Length + screenBbox.Diagonal.Length;

            // Rays need one normal per screen vertex, so missing or incomplete normals are
            // rebuilt. If they are still incomplete, no output is given.
            if (meshScreen.Normals == null || meshScreen.Normals.Count < meshScreen.Vertices.Count)
            {
                meshScreen.RebuildNormals();
            }

            if (meshScreen.Normals == null || meshScreen.Normals.Count < meshScreen.Vertices.Count)
            {
                return;
            }

            for (int k = 0; k < meshes.Count; k++)
            {
                Mesh mesh = meshes[k];
                bool isClosed = mesh.IsClosed;
                int meshMethod = method;
                // The true-solid rule requires a closed mesh. Open meshes fall back to the
                // surfacic rule, and only for that mesh.
                if (meshMethod == 0 && !isClosed)
                    meshMethod = 4;
                // Each iteration writes only its own slot tab_distances[i], so parallel vertices
                // never share a slot. Meshes are processed one after another, so the += adds up
                // all meshes' thickness per vertex.
                System.Threading.Tasks.Parallel.For(0, meshScreen.Vertices.Count, (int i) =>
                {
                    Vector3d vn = meshScreen.Normals[i];
                    // The ray extends both ways from the vertex, so objects on either side of the
                    // screen are counted.
                    Line line = new Line((Point3d)meshScreen.Vertices[i] - vn * maxDistance, (Point3d)meshScreen.Vertices[i] + vn * maxDistance);

                    int[] faceIds;
                    // Intersections come back sorted along the line, with faceIds giving the face
                    // hit by each. Their face normals are gathered for the surfacic rule.
                    Point3d[] intersections = Intersection.MeshLineSorted(mesh, line, out faceIds);
                    Vector3d[] normals = new Vector3d[faceIds.Length];
                    for (int z = 0; z < faceIds.Length; z++)
                        normals[z] = mesh.FaceNormals[faceIds[z]];
                    switch (meshMethod)
                    {
                        // A measure value outside 0 to 4 adds nothing, so every vertex stays at 0.
                        default:
                            break;
                        case 0: //"True solid and if no problem with IsInside function":
                            {
                                tab_distances[i] += MeshAnalysis.DistanceBetweenPointsTrueSolid(mesh, intersections, defaultThickness, tolerance, isClosed);
                            }
                            break;
                        case 1: //"Consider mesh as a solid":
                            {
                                tab_distances[i] += MeshAnalysis.DistanceBetweenPointsFalseSolid(intersections, defaultThickness, tolerance);
                            }
                            break;
                        case 2: //"Distance between first and last point":
                            {
                                tab_distances[i] += MeshAnalysis.DistanceBetweenPointsFirstLast(intersections, defaultThickness);
                            }
                            break;
                        case 3: //"Count the number of intersections and multiply by thickness":
                            {
                                tab_distances[i] += MeshAnalysis.CountIntersections(intersections, defaultThickness);
                            }
                            break;
                        case 4: //"Consider the object surfacic":
                            {
                                tab_distances[i] += MeshAnalysis.ConsiderMeshAsSurfacic(intersections, normals, vn, defaultThickness);
                            }
                            break;
                    }
                });
            }

            // Colours the screen by feeding its per-vertex thickness list, in vertex order, to the
            // mesh-colouring helper together with the chosen gradient.
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(meshScreen, tab_distances.ToList(), gradient));
            DA.SetDataList(1, SingletonLicence.Instance.ApplyLicenceToArrayDouble(tab_distances, 1));
        }
        #endregion



        #region (Nautilus Icon & Guid)
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Nautilus.Properties.Resources.XrayAroundComponent;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("25EC816A-E3C7-46AD-B2E9-01E0AB5F615E"); }
        }
        #endregion
    }
}
