using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Nautilus.Properties;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using ELDEREX;

namespace Nautilus
{
    public class XrayComponent : GH_Component
    {
        GH_Document GrasshopperDocument;
        IGH_Component Component; //Needed to refresh from backend


        int inputGradient;

        /// <summary>
        /// Initializes a new instance of the XrayComponent class.
        /// </summary>
        public XrayComponent()
          : base("X-Ray", "X-Ray", "X-Ray objects and calculate distance inside each object, if multiple objects distances are summed", "Nautilus", "ImageColors")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;


        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Objects", "Objects", "Objects that will be used to generate the X Ray image, it is " +
                "better to use just mesh as inputs because inside meshing could be long", GH_ParamAccess.list);
            pManager.AddMeshParameter("Screen", "Mscr", "Screen as Mesh, if you want an Image, it must be a Plane Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("View Direction", "V", "Direction of projection, if none provided, it will be the normal of first face", GH_ParamAccess.item, Vector3d.Unset);
            pManager.AddNumberParameter("Default Thickness", "Th", "Default thickness is mesh is not solid or considered as this", GH_ParamAccess.item, 1.0);
            pManager.AddIntegerParameter("Measure", "M", "0: for true solid " +
                "and if no problem with IsInside function, " +
                "1 : consider mesh as a solid:" +
                " 2 measure distance between first and last points, " +
                "3 : count the number of intersections and multiply by thickness " +
                "4 : Consider the object surfacic and use the normal to estimate the thickness (max 4*thickness) ", GH_ParamAccess.item, 1);
            pManager.AddNumberParameter("Tolerance", "T", "Tolerance", GH_ParamAccess.item, 0.1);
            inputGradient = pManager.AddGenericParameter("Gradient", "Gr", "Connect a Gradient to control the output coloring, by default GreyScale", GH_ParamAccess.item);

            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[inputGradient].Optional = true;


        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("X Ray", "Xray", "X ray image as Mesh", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thicknesses", "Wv", "Object total thickness, one value for each Screen vertex", GH_ParamAccess.list);


        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Component = this;


            GrasshopperDocument = OnPingDocument();

            // A licence level below 1 only raises an error message; the solve goes on, and the
            // thickness output is passed through the licence filter below.
            if (SingletonLicence.Instance.GetLicenceLevel() < 1)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Licence < 1 => Component will output partial results");
            }

            List<IGH_GeometricGoo> listObjects = new List<IGH_GeometricGoo>();
            List<Mesh> listMeshObject = new List<Mesh>();

            if (!DA.GetDataList(0, listObjects)) return;

            int[] mapping = new int[listObjects.Count];


            List<int> mappingInt = new List<int>();

            int countMesh = 0;
            for (int i = 0; i < listObjects.Count; i++)
            {
                // mapping holds, for each input, its position in listMeshObject, or -1 when the
                // object cannot be converted to a mesh.
                mapping[i] = -1;
                Mesh m = null;
                if (GH_Convert.ToMesh(listObjects[i], ref m, GH_Conversion.Both))
                {
                    mapping[i] = countMesh;
                    mappingInt.Add(i);
                    listMeshObject.Add(m);
                    countMesh++;
                }
            }

            // Stop when no input object converts to a mesh.
            if (listMeshObject == null || listMeshObject.Count == 0) return;


            // The merged mesh is only used to bound the whole scene; rays are cast against each
            // mesh separately.
            Mesh mesh_object = new Mesh();
            mesh_object.Append(listMeshObject);

            Mesh meshScreen = null;

            if (!DA.GetData(1, ref meshScreen)) return;
            // Face normals are rebuilt here because face normal 0 is the fallback view direction.
            // The screen needs at least one face.
            if (meshScreen.FaceNormals == null || meshScreen.FaceNormals.Count == 0) meshScreen.RebuildNormals();

            Vector3d viewVector = meshScreen.FaceNormals[0];
            // Use the first face normal when the input is missing or still holds its Unset
            // default.
            if (!DA.GetData(2, ref viewVector)) viewVector = meshScreen.FaceNormals[0];
            if (viewVector == Vector3d.Unset) viewVector = meshScreen.FaceNormals[0];
            // The view vector is unitized so that maxDistance below is a length in model units.
            viewVector.Unitize();



            double defaultThickness = 1;
            DA.GetData(3, ref defaultThickness);
            int method = 1; //1 = Solid, 2 = First Last, 3 = number of intersections, 4 surfacic

            int indexInput = 4;
            // When nothing feeds Measure, a value list is attached whose item order matches the
            // method numbers 0 to 4.
            if (Component.Params.Input[indexInput].SourceCount == 0)
            {
                var arrayNomenclature = new List<String>
                    {"True solid and if no problem with IsInside function",
                    "Consider mesh as a solid",
                    "Distance between first and last point",
                    "Count the number of intersections and multiply by thickness",
                    "Consider the object as Surfacic"
                    };
                InputTools.List(ref Component, ref GrasshopperDocument, indexInput, 11f, arrayNomenclature);
            }
            DA.GetData(indexInput, ref method);


            double tolerance = 0.1;
            DA.GetData(5, ref tolerance);


            GH_Gradient grad = GH_Gradient.GreyScale();

            // First try the gradient control object wired in directly. Otherwise cast the wired
            // data. If that data cannot be read, the solve stops with no output.
            if (Params.Input[inputGradient].Sources.Count > 0)
            {
                Guid guid = Params.Input[inputGradient].Sources[0].Attributes.GetTopLevel.DocObject.InstanceGuid;

                IGH_DocumentObject objectStored = GrasshopperDocument.FindObject(guid, true);

                GH_GradientControl grHome; //store result if first approach work

                //test if latest DocumentObject is a GradientObject
                if (objectStored != null && objectStored is GH_GradientControl && (grHome = (GH_GradientControl)objectStored) != null && grHome.Gradient != null)
                {
                    grad = grHome.Gradient;
                }

                //if this approach failed, consider try to access data directly
                else
                {
                    GH_ObjectWrapper ghObjectWrapper = null;

                    if (!DA.GetData(inputGradient, ref ghObjectWrapper)) return;

                    //test if gradient
                    if (!ghObjectWrapper.CastTo(ref grad))
                    {
                        //By default Grey Scale
                        grad = GH_Gradient.GreyScale();

                    }
                }

            }



            //Distance between viewer point and point
            double[] tab_distances = new double[meshScreen.Vertices.Count];


            //Compute the maximal distance

            BoundingBox bbox_scene = mesh_object.GetBoundingBox(true);
            BoundingBox bbox_screen = meshScreen.GetBoundingBox(true);

            // The half-length of each ray is large enough to cross both the scene and the screen
            // from any screen vertex. Example: centers 10 apart, scene diagonal 5 and screen
            // diagonal 3 give 18, so each ray is 36 long.
            double maxDistance = bbox_scene.Center.DistanceTo(bbox_screen.Center) + bbox_scene.Diagonal.Length + bbox_screen.Diagonal.Length;


            for (int nM = 0; nM < listMeshObject.Count; nM++)
            {
                //Get the item model
                Mesh mesh = listMeshObject[nM];
                bool isClosed = mesh.IsClosed;

                //Typical case of robot measuring tools for example
                if (mesh.FaceNormals.Count < mesh.Faces.Count) mesh.FaceNormals.ComputeFaceNormals();

                int meshMethod = method;
                // Method 0 needs a closed mesh. Open meshes fall back to the surfacic estimate,
                // method 4.
                if (meshMethod == 0 && !isClosed)
                {
                    meshMethod = 4; //If the mesh is not closed the member of if is not properly solved
                }

                // Each iteration writes only its own vertex slot, so threads never share a slot.
                // The outer loop over meshes is sequential, so += sums the thickness of every
                // object.
                Parallel.For(0, meshScreen.Vertices.Count, i =>
                {

                    // The ray is centered on the screen vertex and runs both ways, so objects on
                    // either side of the screen are measured.
                    Line lc = new Line((Point3d)meshScreen.Vertices[i] - viewVector * maxDistance, (Point3d)meshScreen.Vertices[i] + viewVector * maxDistance);


                    //Compute intersections
                    int[] index;
                    // Hits are sorted along the ray, and index gives the face hit by each point.
                    Point3d[] res = Intersection.MeshLineSorted(mesh, lc, out index);

                    //Store Normals

                    Vector3d[] normals = new Vector3d[index.Length];

                    for (int nn = 0; nn < index.Length; nn++)
                    {
                        // normals[nn] is the normal of the face hit by res[nn], so the two arrays
                        // stay aligned.
                        normals[nn] = mesh.FaceNormals[index[nn]];
                    }


                    switch (meshMethod)
                    {
                        // 0: for true solid and if no problem with IsInside function, 
                        case 0:
                            tab_distances[i] += MeshAnalysis.DistanceBetweenPointsTrueSolid(mesh, res, defaultThickness, tolerance, isClosed);
                            break;
                        //1 : consider mesh as a solid
                        case 1:
                            tab_distances[i] += MeshAnalysis.DistanceBetweenPointsFalseSolid(res, defaultThickness, tolerance);
                            break;
                        // 2 measure distance between first and last points,
                        case 2:
                            tab_distances[i] += MeshAnalysis.DistanceBetweenPointsFirstLast(res, defaultThickness);
                            break;
                        //3 : count the number of intersections and multiply by thickness
                        case 3:
                            tab_distances[i] += MeshAnalysis.CountIntersections(res, defaultThickness);
                            break;
                        //4 : Consider the object surfacic and use the normal to estimate the thickness
                        case 4:
                            tab_distances[i] += MeshAnalysis.ConsiderMeshAsSurfacic(res, normals, viewVector, defaultThickness);
                            break;
                            
                        // Any other method value adds nothing, so all thicknesses stay 0.
                        default:
                            break;
                    }




                });

            }



            // Colors are scaled between the smallest and largest summed thickness.
            DA.SetData(0, MeshTools.ColorMeshListGradientAutoScale(meshScreen, tab_distances.ToList(), grad));
            DA.SetDataList(1, SingletonLicence.Instance.ApplyLicenceToArrayDouble(tab_distances, 1));

        }



        /// <summary>
        /// The Exposure property controls where in the panel a component icon 
        /// will appear. There are seven possible locations (primary to septenary), 
        /// each of which can be combined with the GH_Exposure.obscure flag, which 
        /// ensures the component will only be visible on panel dropdowns.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Resources.XrayComponent;

    
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("EC947FD9-9A7E-4FFD-AFBD-638AEDF18F20");
    }
}
