/*
 * Defines Grasshopper components that select or evaluate data on meshes, plus a container-owning
 * component shell. The edge-ring and face-loop components read the same four inputs and make the
 * same call to MeshTools.EdgeRingFaceLoopOnQuads. The edge-ring component outputs the first two
 * items of the returned tuple as edge lines and edge indexes. The face-loop component outputs the
 * third item as face indexes, plus a mesh built from those faces. The vector-evaluation component
 * triangulates the mesh, finds the closest mesh point for each input point and blends per-vertex
 * vectors by barycentric weights, returning vector, normal and cross product in trees shaped like
 * the input. The face-rings component turns generic inputs into unique vertex indexes and grows
 * face rings from them, optionally coloring the ring meshes according to a toggle that is saved
 * with the document and flipped from the context menu.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;

using ELDEREX;
using Rhino;
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using ELDEREX.Extensions;

namespace Nautilus.CurveOnMesh
{
    /// <summary>
    /// Holds a child container that InitializeComponent creates and Dispose releases; both
    /// constructors run that setup.
    /// </summary>
    public class Component1 : Component
    {
        #region Fields

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #endregion

        #region  Constructors

        public Component1()
        {
            InitializeComponent();
        }

        public Component1(IContainer container)
        {
            // Adds this instance to the caller's container before setup, so that container
            // disposes it together with its other members.
            container.Add(this);

            InitializeComponent();
        }

        #endregion

        #region  Methods

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null only if InitializeComponent never ran, hence the check. On the
            // finalizer path, where disposing is false, the container is left alone and only the
            // base cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region  Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Component to create Ring of faces from a mesh, and indexes of selected edges
    /// </summary>
    public class EdgeRingComponent : GH_Component
    {
        public EdgeRingComponent()
          : base("Edges Ring", "EdgesRing", "Selects a ring of mesh/SubD edges by picking an edge in the ring. Selects a loop of mesh faces by picking an edge between any two faces in the loop.", "Nautilus", "CurveOnMesh")
        {
        }

        /// <summary>
        /// Places the component in the sixth exposure group of its panel, the same group as the
        /// face-loop and face-rings components.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("EdgeIndex", "Ie", "Edge Index", GH_ParamAccess.item, 0);
            
            // The Reverse flag has an empty description and is passed unchanged to
            // EdgeRingFaceLoopOnQuads.
            pManager.AddBooleanParameter("Reverse", "R", "", GH_ParamAccess.item, true);
            // The default of 10000 is passed as the segment limit to EdgeRingFaceLoopOnQuads.
            pManager.AddIntegerParameter("Number", "N", "Maximum number of segments", GH_ParamAccess.item, 10000);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddLineParameter("Edges", "E", "Edges as lines", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Edge Indexes", "Ie", "List of Edge Indexes, as the one in mesh.TopologyEdges, the line prepresenting the edge could be accessed using Mesh Curvature Edge component", GH_ParamAccess.list);

        }

        // This is the method that actually does the work.

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            // Without a mesh the solve stops and both outputs stay empty. The other inputs have
            // registered defaults that match the local initial values, so they need no check.
            if (!DA.GetData(0, ref mesh)) return;
            
            int EdgeIndex = 0;
            DA.GetData(1, ref EdgeIndex);

            bool reverse = true;
            DA.GetData(2, ref reverse);
            int nbMax = 10000;
            DA.GetData(3, ref nbMax);



            // The tuple's Item1 holds the edges as lines and Item2 the topology edge indexes.
            // Item3, the face indexes, is used only by FaceLoopComponent, which makes the
            // identical call.
            var selectedEdges = MeshTools.EdgeRingFaceLoopOnQuads(mesh, EdgeIndex, nbMax, reverse);

            DA.SetDataList(0, selectedEdges.Item1);
            DA.SetDataList(1, selectedEdges.Item2);
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.EdgeRingComponent;


        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3BBF636B-D065-49FB-8DC0-227003623C53");
    }


    /// <summary>
    /// Component to evaluate vectors given on mesh vertices at arbitrary points
    /// </summary>
    public class EvaluateVectorOnMeshComponent : GH_Component
    {
        public EvaluateVectorOnMeshComponent()
          : base("Evaluate Vector on Mesh", "VectorEval", "Given a mesh with vectors on points, evaluate the vector for arbitrary list of 3D points, if points are too far, more than the bounding box diagonal length, weight is NaN", "Nautilus", "CurveOnMesh")
        {
        }

        /// <summary>
        /// Places the component in the seventh exposure group, after the sixth-group selection
        /// components.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.septenary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddVectorParameter("Vectors", "Vv", "Vector at each vertex of the mesh", GH_ParamAccess.list);
            pManager.AddPointParameter("Points", "P", "Points not far from the mesh", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddVectorParameter("Vectors", "Vp", "Vectors for each point", GH_ParamAccess.tree);
            pManager.AddVectorParameter("Normals", "Np", "Normals for each point", GH_ParamAccess.tree);
            pManager.AddVectorParameter("Cross", "Cp", "Cross Vector for each point", GH_ParamAccess.tree);
        }

        // This is the method that actually does the work.

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            
            // Triangulation makes every face a triangle, so the three weights mp.T[0..2] and the
            // vertices A, B, C below cover the whole face. On a quad the fourth weight and vertex
            // would otherwise be ignored. Vectors is indexed by vertex index, so an index beyond
            // its count throws.
            mesh.Faces.ConvertQuadsToTriangles();
            List<Vector3d> Vectors = new List<Vector3d>();
            
            if (!DA.GetDataList(1, Vectors)) return;

            GH_Structure<GH_Point> ghtree = new GH_Structure<GH_Point>();
            if (!DA.GetDataTree(2, out ghtree)) return;
            // Converts the Grasshopper structure into a DataTree<Point3d>, so that each branch can
            // be read as a plain List<Point3d> and its path reused for the outputs.
            var ght = GrasshopperTools.GH_Structure_Point_to_DataTree(ghtree);
            
            BoundingBox bBox = mesh.GetBoundingBox(false);

            // The bounding-box diagonal is the search limit for ClosestMeshPoint. For example, a 3
            // × 4 × 0 box gives dMax = 5, and points farther than 5 from the mesh get zero vectors
            // in all three outputs.
            double dMax = bBox.Diagonal.Length;
            DataTree<Vector3d> tree_weights = new DataTree<Vector3d>();
            DataTree<Vector3d> tree_normals = new DataTree<Vector3d>();
            DataTree<Vector3d> tree_cross = new DataTree<Vector3d>();
            
            // useParallel is fixed to true, so the sequential branch below, which does the same
            // per-point work, runs only if this value is changed.
            bool useParallel = true;
            for (int i_tree = 0; i_tree < ght.BranchCount; i_tree++)
            {
                List<Point3d> points = ght.Branch(i_tree);

                // The arrays are preallocated for each branch so that each parallel iteration
                // writes only its own slot i. Output order therefore matches point order without
                // any locking.
                Vector3d[] weightsOnPoints = new Vector3d[points.Count];
                Vector3d[] normalsOnPoints = new Vector3d[points.Count];
                Vector3d[] crossOnPoints = new Vector3d[points.Count];
                if (useParallel)
                {
                    //Parallel
                    System.Threading.Tasks.Parallel.For(0, points.Count, (i) =>
                    {
                        Point3d pt = points[i];
                        // ClosestMeshPoint returns null when no mesh point lies within dMax;
                        // faceIndex then stays -1 and the three results remain Vector3d.Zero.
                        MeshPoint mp = mesh.ClosestMeshPoint(pt, dMax);
                        int faceIndex = mp != null ? mp.FaceIndex : -1;
                        Vector3d weight = Vector3d.Zero;
                        Vector3d normal = Vector3d.Zero;
                        Vector3d cross = Vector3d.Zero;
                        // This step is a barycentric blend. A point with T = (0.2, 0.3, 0.5) on a
                        // face whose vertex vectors are a, b and c gets 0.2a + 0.3b + 0.5c. The
                        // cross product with the surface normal is perpendicular to both vectors,
                        // and it is zero when the blended vector is parallel to the normal.
                        if (faceIndex >= 0)
                        {
                            //Linear interpolation
                            weight = mp.T[0] * Vectors[mesh.Faces.GetFace(faceIndex).A]
                            + mp.T[1] * Vectors[mesh.Faces.GetFace(faceIndex).B]
                            + mp.T[2] * Vectors[mesh.Faces.GetFace(faceIndex).C];

                            //Normal
                            normal = mesh.NormalAt(mp);

                            //Cross product
                            cross = Vector3d.CrossProduct(weight, normal);
                        }

                        weightsOnPoints[i] = weight;
                        normalsOnPoints[i] = normal;
                        crossOnPoints[i] = cross;
                    }
                    );
                }
                else 
                {
                    // The sequential loop repeats the parallel body exactly, so any change to the
                    // per-point computation must be made in both places.
                    for (int i = 0; i < points.Count; i++)
                    {
                        Point3d pt = points[i];
                        MeshPoint mp = mesh.ClosestMeshPoint(pt, dMax);
                        int faceIndex = mp != null ? mp.FaceIndex : -1;
                        Vector3d weight = Vector3d.Zero;
                        Vector3d normal = Vector3d.Zero;
                        Vector3d cross = Vector3d.Zero;
                        if (faceIndex >= 0) 
                        {
                            //Linear interpolation
                            weight = mp.T[0] * Vectors[mesh.Faces.GetFace(faceIndex).A]
                            + mp.T[1] * Vectors[mesh.Faces.GetFace(faceIndex).B]
                            + mp.T[2] * Vectors[mesh.Faces.GetFace(faceIndex).C];

                            //Normal
                            normal = mesh.NormalAt(mp);
                            
                            //Cross product
                            cross = Vector3d.CrossProduct(weight,normal);
                        }
                        weightsOnPoints[i] = weight;
                        normalsOnPoints[i] = normal;
                        crossOnPoints[i] = cross;
                    }
                }
                // Each branch's results go under the input branch's path, so every output tree
                // matches the point tree item for item.
                tree_weights.AddRange(weightsOnPoints, ght.Path(i_tree));
                tree_normals.AddRange(normalsOnPoints, ght.Path(i_tree));
                tree_cross.AddRange(crossOnPoints, ght.Path(i_tree));

            }
            DA.SetDataTree(0, tree_weights);
            DA.SetDataTree(1, tree_normals);
            DA.SetDataTree(2, tree_cross);
        }
        
        protected override System.Drawing.Bitmap Icon => Properties.Resources.VectorEvaluationOnWeightedMesh;


        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2B74D9B3-7E16-4835-84CF-AD2FD3C24223");
    }
    

    /// <summary>
    /// Component to create a loop of faces from a mesh, and indexes of selected edges
    /// </summary>
    public class FaceLoopComponent : GH_Component
    {
        public FaceLoopComponent()
          : base("Face Loop", "FaceLoop", "Selects a loop of mesh faces by picking an edge between any two faces in the loop.", "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddIntegerParameter("EdgeIndex", "Ie", "Edge Index", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("Reverse", "R", "", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Number", "N", "Maximum number of segments", GH_ParamAccess.item, 10000);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Faces Index", "If", "List of Faces Indexes, as the one in mesh.Faces, the faces could be acessed using Mesh Explode", GH_ParamAccess.list);
            pManager.AddMeshParameter("Mesh from faces", "Mf", "", GH_ParamAccess.item);
        }

        // This is the method that actually does the work.

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            
            int EdgeIndex = 0;
            DA.GetData(1, ref EdgeIndex);

            bool reverse = true;
            DA.GetData(2, ref reverse);
            int nbMax = 10000;
            DA.GetData(3, ref nbMax);


            // This is the same call as in EdgeRingComponent; only Item3, the indexes of the faces
            // in the loop, is used here.
            var selectedEdges = MeshTools.EdgeRingFaceLoopOnQuads(mesh, EdgeIndex, nbMax, reverse);
            DA.SetDataList(0, selectedEdges.Item3);
            // GetMeshFromIndice builds a mesh from just the selected faces of the input mesh.
            DA.SetData(1, MeshTools.GetMeshFromIndice(mesh, selectedEdges.Item3));
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FaceLoopComponent;


        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("5B6A6755-1D18-4265-A787-DED4E19338B6");
    }

    /// <summary>
    /// Component to create Ring of faces from a given vertex indexes on the mesh 
    /// </summary>
    public class FaceRingsFromVerticesIndexesComponent: GH_Component
    {
        public FaceRingsFromVerticesIndexesComponent()
          : base("Faces Ring From Vertices Indexes", "FacesRing", "Grow rings of mesh by beginning at vertex location", "Nautilus", "CurveOnMesh")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.senary;
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh", GH_ParamAccess.item);
            pManager.AddGenericParameter("Vertex Index", "Iv", "You could input (default is index 0)\n: Vertex Index list (list of integers)\nList of Points\nCurves", GH_ParamAccess.list);
            // When this input is empty, or none of its items resolves to a valid vertex, vertex 0
            // is used as the single start.
            pManager[1].Optional = true;
            
            pManager.AddIntegerParameter("Limit", "L", "Number to limit the number of rings", GH_ParamAccess.item, 10000);
            pManager.AddIntegerParameter("Seed", "S", "Seed for the coloring", GH_ParamAccess.item, 1);
            
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntegerParameter("Faces Index", "If", "DataTree of Faces Indexes, a branch is a ring", GH_ParamAccess.tree);
            pManager.AddMeshParameter("Rings", "R", "Rings as meshes", GH_ParamAccess.list);
            pManager.AddNumberParameter("Weights", "Wv", "Weights on vertices, 0 for the first vertex index, then 1 between ring 1 and 2 ...", GH_ParamAccess.list);
        }

        /// <summary>
        /// Chooses whether the ring meshes are colored. The menu handler toggles it, and Write and
        /// Read persist it under the key "Color Meshes".
        /// </summary>
        private bool colorMeshes = true;


        // This is the method that actually does the work.

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Mesh mesh = null;
            if (!DA.GetData(0, ref mesh)) return;
            // Half the bounding-box diagonal is passed to ObjectToVertexIndex as its distance
            // argument; a 10-unit diagonal, for example, gives 5.
            double maxDistOnVert = mesh.GetBoundingBox(false).Diagonal.Length/2.0;

            List<IGH_Goo> vert_goos = new List<IGH_Goo> { };
            DA.GetDataList(1, vert_goos);

            // The set removes duplicates when several inputs resolve to the same vertex. Indexes
            // outside the range 0 to Vertices.Count - 1 are dropped before they reach the ring
            // growth.
            HashSet<int> uniqueVertexIndexes = new HashSet<int>();
            List<int> vertexIndexes;
            foreach (var goo in vert_goos)
            {
                Tools.ObjectToVertexIndex(goo, mesh, maxDistOnVert, out vertexIndexes, out _);

                foreach (int vertex_index in vertexIndexes)
                    if (vertex_index >=0 && vertex_index < mesh.Vertices.Count)
                        uniqueVertexIndexes.Add(vertex_index);
            }
            vertexIndexes = new List<int>();
            if (uniqueVertexIndexes.Count > 0)
                vertexIndexes.AddRange(uniqueVertexIndexes.ToList());
            else
                vertexIndexes.Add(0);

            int nbMax = 10000;
            DA.GetData(2, ref nbMax);

            //Coloring seed
            int seed = 1;
            DA.GetData(3, ref seed);

            // Fills a tree whose branches are rings of face indexes, together with the vertex
            // weights array, through out parameters.
            MeshTools.MeshRingsFromVerticesIndexes(mesh, vertexIndexes, nbMax, out DataTree<int> tree_faceRingsIndexes, out double[] weights);
            DA.SetDataTree(0, tree_faceRingsIndexes);

            List<Mesh> meshes = new List<Mesh>();
            // One mesh is built per branch, so meshes[i] corresponds to ring i of the index tree.
            for (int i = 0; i < tree_faceRingsIndexes.BranchCount; i++)
                meshes.Add(MeshTools.GetMeshFromIndice(mesh, tree_faceRingsIndexes.Branch(i)));

            // The seed makes the coloring repeatable: the same seed and the same meshes are passed
            // to the coloring call on every solve.
            if (colorMeshes)
                DA.SetDataList(1, MeshTools.ColorMeshesRandomlySystemColor(meshes,seed));//with System.Drawing.Color
            else
                DA.SetDataList(1, meshes);

            DA.SetDataList(2, weights);

        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.FaceRingsComponents;


        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("2AC3FDA9-B5F7-4C8B-A89D-FDD7718305B1");

        #region (De)Serialization

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetBoolean("Color Meshes", colorMeshes);

            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Resetting to true before TryGetBoolean means a document saved without the key loads
            // with coloring on.
            colorMeshes = true;
            reader.TryGetBoolean("Color Meshes", ref colorMeshes);

            return base.Read(reader);
        }
        #endregion

        #region Menu override

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // The menu item's check mark mirrors colorMeshes, and clicking it calls FooHandler.
            GH_DocumentObject.Menu_AppendItem(menu, "Color Meshes", FooHandler, true, this.colorMeshes).ToolTipText = "Color Meshes";
        }

        protected void FooHandler(Object sender, EventArgs e)
        {
            // After flipping the flag, ExpireSolution(true) triggers a new solve, so the Rings
            // output reflects the new setting right away.
            colorMeshes = colorMeshes == true ? false : true;
            this.ExpireSolution(true);
        }

        #endregion
    }


}
