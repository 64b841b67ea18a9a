using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Nautilus.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
[CompilerGenerated]
internal class Resources
{
	private static global::System.Resources.ResourceManager resourceMan;

	private static global::System.Globalization.CultureInfo resourceCulture;

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static global::System.Resources.ResourceManager ResourceManager
	{
		get
		{
			if (resourceMan == null)
			{
				resourceMan = new global::System.Resources.ResourceManager("Nautilus.Properties.Resources", typeof(Resources).Assembly);
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static global::System.Globalization.CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static Bitmap AgateComponent => (Bitmap)ResourceManager.GetObject("AgateComponent", resourceCulture);

	internal static Bitmap AmmannBeenkerTilingComponent => (Bitmap)ResourceManager.GetObject("AmmannBeenkerTilingComponent", resourceCulture);

	internal static Bitmap Apollonian2Circles => (Bitmap)ResourceManager.GetObject("Apollonian2Circles", resourceCulture);

	internal static Bitmap Apollonian3Radiuses => (Bitmap)ResourceManager.GetObject("Apollonian3Radiuses", resourceCulture);

	internal static Bitmap ApollonianArray => (Bitmap)ResourceManager.GetObject("ApollonianArray", resourceCulture);

	internal static Bitmap apollonianPolyCurve => (Bitmap)ResourceManager.GetObject("apollonianPolyCurve", resourceCulture);

	internal static Bitmap BendBlurLineComponent => (Bitmap)ResourceManager.GetObject("BendBlurLineComponent", resourceCulture);

	internal static Bitmap BlendingMeshDualMeshToLinesComponent => (Bitmap)ResourceManager.GetObject("BlendingMeshDualMeshToLinesComponent", resourceCulture);

	internal static Bitmap BlendingMeshDualMeshToMeshComponent => (Bitmap)ResourceManager.GetObject("BlendingMeshDualMeshToMeshComponent", resourceCulture);

	internal static Bitmap BoundingEllipseComponent => (Bitmap)ResourceManager.GetObject("BoundingEllipseComponent", resourceCulture);

	internal static Bitmap BoundingRectangleComponent => (Bitmap)ResourceManager.GetObject("BoundingRectangleComponent", resourceCulture);

	internal static Bitmap BoundingSphere => (Bitmap)ResourceManager.GetObject("BoundingSphere", resourceCulture);

	internal static Bitmap BrepHolesComponent => (Bitmap)ResourceManager.GetObject("BrepHolesComponent", resourceCulture);

	internal static Bitmap bridgeCurves => (Bitmap)ResourceManager.GetObject("bridgeCurves", resourceCulture);

	internal static Bitmap BrightnessToText => (Bitmap)ResourceManager.GetObject("BrightnessToText", resourceCulture);

	internal static Bitmap CheckerColorComponent => (Bitmap)ResourceManager.GetObject("CheckerColorComponent", resourceCulture);

	internal static Bitmap CirclesConvexHullComponent => (Bitmap)ResourceManager.GetObject("CirclesConvexHullComponent", resourceCulture);

	internal static Bitmap Clipper2Intersection => (Bitmap)ResourceManager.GetObject("Clipper2Intersection", resourceCulture);

	internal static Bitmap Clipper2Union => (Bitmap)ResourceManager.GetObject("Clipper2Union", resourceCulture);

	internal static Bitmap ClusterMesExtendedComponent => (Bitmap)ResourceManager.GetObject("ClusterMesExtendedComponent", resourceCulture);

	internal static Bitmap ClusterMeshAndSmoothComponent => (Bitmap)ResourceManager.GetObject("ClusterMeshAndSmoothComponent", resourceCulture);

	internal static Bitmap ClusterMeshComponent => (Bitmap)ResourceManager.GetObject("ClusterMeshComponent", resourceCulture);

	internal static Bitmap ColorDualMeshComponent => (Bitmap)ResourceManager.GetObject("ColorDualMeshComponent", resourceCulture);

	internal static Bitmap ColoredMeshToSquareImageComponent => (Bitmap)ResourceManager.GetObject("ColoredMeshToSquareImageComponent", resourceCulture);

	internal static Bitmap ColorFromGradient => (Bitmap)ResourceManager.GetObject("ColorFromGradient", resourceCulture);

	internal static Bitmap ColorMeshDeformation => (Bitmap)ResourceManager.GetObject("ColorMeshDeformation", resourceCulture);

	internal static Bitmap ColorMeshWeightsComponent => (Bitmap)ResourceManager.GetObject("ColorMeshWeightsComponent", resourceCulture);

	internal static Bitmap ColorMeshWeigthsWItGradient => (Bitmap)ResourceManager.GetObject("ColorMeshWeigthsWItGradient", resourceCulture);

	internal static Bitmap ColorObjectsComponent => (Bitmap)ResourceManager.GetObject("ColorObjectsComponent", resourceCulture);

	internal static Bitmap ColorsToOnePixelImageComponent => (Bitmap)ResourceManager.GetObject("ColorsToOnePixelImageComponent", resourceCulture);

	internal static Bitmap ColorsToSquareImageComponent => (Bitmap)ResourceManager.GetObject("ColorsToSquareImageComponent", resourceCulture);

	internal static Bitmap ConwayCircleComponent => (Bitmap)ResourceManager.GetObject("ConwayCircleComponent", resourceCulture);

	internal static Bitmap CurldField => (Bitmap)ResourceManager.GetObject("CurldField", resourceCulture);

	internal static Bitmap CurveDivideAngleOfTurnComponent => (Bitmap)ResourceManager.GetObject("CurveDivideAngleOfTurnComponent", resourceCulture);

	internal static Bitmap CurveDivideDistancesComponent => (Bitmap)ResourceManager.GetObject("CurveDivideDistancesComponent", resourceCulture);

	internal static Bitmap CurveRegionToRoofComponent => (Bitmap)ResourceManager.GetObject("CurveRegionToRoofComponent", resourceCulture);

	internal static Bitmap CurveToLinesComponent => (Bitmap)ResourceManager.GetObject("CurveToLinesComponent", resourceCulture);

	internal static Bitmap CurveToRaster => (Bitmap)ResourceManager.GetObject("CurveToRaster", resourceCulture);

	internal static Bitmap DataInNumberedBranchComponent => (Bitmap)ResourceManager.GetObject("DataInNumberedBranchComponent", resourceCulture);

	internal static Bitmap DifferentialGrowth => (Bitmap)ResourceManager.GetObject("DifferentialGrowth", resourceCulture);

	internal static Bitmap Divergence => (Bitmap)ResourceManager.GetObject("Divergence", resourceCulture);

	internal static Bitmap DomainWarpFastNoiseLiteComponent => (Bitmap)ResourceManager.GetObject("DomainWarpFastNoiseLiteComponent", resourceCulture);

	internal static Bitmap DownloadFileComponent => (Bitmap)ResourceManager.GetObject("DownloadFileComponent", resourceCulture);

	internal static Bitmap DubinsCSCComponent => (Bitmap)ResourceManager.GetObject("DubinsCSCComponent", resourceCulture);

	internal static Bitmap DubinsCSCPointComponent => (Bitmap)ResourceManager.GetObject("DubinsCSCPointComponent", resourceCulture);

	internal static Bitmap DubinsPathFromPointsComponent => (Bitmap)ResourceManager.GetObject("DubinsPathFromPointsComponent", resourceCulture);

	internal static Bitmap EdgeLoopAngleComponent => (Bitmap)ResourceManager.GetObject("EdgeLoopAngleComponent", resourceCulture);

	internal static Bitmap EdgeRingComponent => (Bitmap)ResourceManager.GetObject("EdgeRingComponent", resourceCulture);

	internal static Bitmap Egg0Component => (Bitmap)ResourceManager.GetObject("Egg0Component", resourceCulture);

	internal static Bitmap Egg3Component => (Bitmap)ResourceManager.GetObject("Egg3Component", resourceCulture);

	internal static Bitmap Egg5Component => (Bitmap)ResourceManager.GetObject("Egg5Component", resourceCulture);

	internal static Bitmap EggCurvesComponent => (Bitmap)ResourceManager.GetObject("EggCurvesComponent", resourceCulture);

	internal static Bitmap EllipsoidFromPolylineComponent => (Bitmap)ResourceManager.GetObject("EllipsoidFromPolylineComponent", resourceCulture);

	internal static Bitmap EnvelopLinesComponent => (Bitmap)ResourceManager.GetObject("EnvelopLinesComponent", resourceCulture);

	internal static Bitmap EqualAreaCellsComponent => (Bitmap)ResourceManager.GetObject("EqualAreaCellsComponent", resourceCulture);

	internal static Bitmap EquationOnMeshComponent => (Bitmap)ResourceManager.GetObject("EquationOnMeshComponent", resourceCulture);

	internal static Bitmap EvaluateScalarField => (Bitmap)ResourceManager.GetObject("EvaluateScalarField", resourceCulture);

	internal static Bitmap EvaluateScalarFieldOnMesh => (Bitmap)ResourceManager.GetObject("EvaluateScalarFieldOnMesh", resourceCulture);

	internal static Bitmap ExplodeGeometriesPositionsComponent => (Bitmap)ResourceManager.GetObject("ExplodeGeometriesPositionsComponent", resourceCulture);

	internal static Bitmap ExtrudeSheetComponent => (Bitmap)ResourceManager.GetObject("ExtrudeSheetComponent", resourceCulture);

	internal static Bitmap FaceLoopComponent => (Bitmap)ResourceManager.GetObject("FaceLoopComponent", resourceCulture);

	internal static Bitmap FaceRingsComponents => (Bitmap)ResourceManager.GetObject("FaceRingsComponents", resourceCulture);

	internal static Bitmap FastNoiseLiteComponent => (Bitmap)ResourceManager.GetObject("FastNoiseLiteComponent", resourceCulture);

	internal static Bitmap FastNoiseLiteField => (Bitmap)ResourceManager.GetObject("FastNoiseLiteField", resourceCulture);

	internal static Bitmap FastNoiseLiteOnMEshComponent => (Bitmap)ResourceManager.GetObject("FastNoiseLiteOnMEshComponent", resourceCulture);

	internal static Bitmap FernSporesComponent => (Bitmap)ResourceManager.GetObject("FernSporesComponent", resourceCulture);

	internal static Bitmap Field => (Bitmap)ResourceManager.GetObject("Field", resourceCulture);

	internal static Bitmap FieldFromEquationComponent => (Bitmap)ResourceManager.GetObject("FieldFromEquationComponent", resourceCulture);

	internal static Bitmap FieldOnMeshComponent => (Bitmap)ResourceManager.GetObject("FieldOnMeshComponent", resourceCulture);

	internal static Bitmap FourCurvesToBulbComponent => (Bitmap)ResourceManager.GetObject("FourCurvesToBulbComponent", resourceCulture);

	internal static Bitmap GeodesicFromPointComponent => (Bitmap)ResourceManager.GetObject("GeodesicFromPointComponent", resourceCulture);

	internal static Bitmap GeodesicPointToPointComponent => (Bitmap)ResourceManager.GetObject("GeodesicPointToPointComponent", resourceCulture);

	internal static Bitmap GeodesicsPointToPointComponent => (Bitmap)ResourceManager.GetObject("GeodesicsPointToPointComponent", resourceCulture);

	internal static Bitmap GilbertTessellation3DComponent => (Bitmap)ResourceManager.GetObject("GilbertTessellation3DComponent", resourceCulture);

	internal static Bitmap GilbertTessellationComponent => (Bitmap)ResourceManager.GetObject("GilbertTessellationComponent", resourceCulture);

	internal static Bitmap GilbertTessellationFansOnMeshComponent => (Bitmap)ResourceManager.GetObject("GilbertTessellationFansOnMeshComponent", resourceCulture);

	internal static Bitmap GilbertTessellationStarsOnMeshComponent => (Bitmap)ResourceManager.GetObject("GilbertTessellationStarsOnMeshComponent", resourceCulture);

	internal static Bitmap GradientFromObject => (Bitmap)ResourceManager.GetObject("GradientFromObject", resourceCulture);

	internal static Bitmap GradientOnMesh => (Bitmap)ResourceManager.GetObject("GradientOnMesh", resourceCulture);

	internal static Bitmap GradientScalarField => (Bitmap)ResourceManager.GetObject("GradientScalarField", resourceCulture);

	internal static Bitmap GroupCurvesByPlaneComponent => (Bitmap)ResourceManager.GetObject("GroupCurvesByPlaneComponent", resourceCulture);

	internal static Bitmap GroupCurvesByRegionAndOffsetComponent => (Bitmap)ResourceManager.GetObject("GroupCurvesByRegionAndOffsetComponent", resourceCulture);

	internal static Bitmap GroupCurvesByRegionComponent => (Bitmap)ResourceManager.GetObject("GroupCurvesByRegionComponent", resourceCulture);

	internal static Bitmap GroupTopologyAAComponent => (Bitmap)ResourceManager.GetObject("GroupTopologyAAComponent", resourceCulture);

	internal static Bitmap GroupTopologyABComponent => (Bitmap)ResourceManager.GetObject("GroupTopologyABComponent", resourceCulture);

	internal static Bitmap HealAndOrientMeshComponent => (Bitmap)ResourceManager.GetObject("HealAndOrientMeshComponent", resourceCulture);

	internal static Bitmap HelixComponent => (Bitmap)ResourceManager.GetObject("HelixComponent", resourceCulture);

	internal static Bitmap HexagonOnSurfaceComponent => (Bitmap)ResourceManager.GetObject("HexagonOnSurfaceComponent", resourceCulture);

	internal static Bitmap HollowDiskComponenty => (Bitmap)ResourceManager.GetObject("HollowDiskComponenty", resourceCulture);

	internal static Bitmap ImagesToPdf => (Bitmap)ResourceManager.GetObject("ImagesToPdf", resourceCulture);

	internal static Bitmap ImageThinner1Component => (Bitmap)ResourceManager.GetObject("ImageThinner1Component", resourceCulture);

	internal static Bitmap ImageThinner2Component => (Bitmap)ResourceManager.GetObject("ImageThinner2Component", resourceCulture);

	internal static Bitmap ImageThinner3Component => (Bitmap)ResourceManager.GetObject("ImageThinner3Component", resourceCulture);

	internal static Bitmap ImportImageColorOnFaceComponent => (Bitmap)ResourceManager.GetObject("ImportImageColorOnFaceComponent", resourceCulture);

	internal static Bitmap InscribedRectangleProof => (Bitmap)ResourceManager.GetObject("InscribedRectangleProof", resourceCulture);

	internal static Bitmap InverseDistanceWeightingColors => (Bitmap)ResourceManager.GetObject("InverseDistanceWeightingColors", resourceCulture);

	internal static Bitmap InverseDistanceWeightingPoints => (Bitmap)ResourceManager.GetObject("InverseDistanceWeightingPoints", resourceCulture);

	internal static Bitmap InverseDistanceWeightingVectors => (Bitmap)ResourceManager.GetObject("InverseDistanceWeightingVectors", resourceCulture);

	internal static Bitmap InverseDistanceWeightingVectorsField => (Bitmap)ResourceManager.GetObject("InverseDistanceWeightingVectorsField", resourceCulture);

	internal static Bitmap InverseDistanceWeightingWeights => (Bitmap)ResourceManager.GetObject("InverseDistanceWeightingWeights", resourceCulture);

	internal static Bitmap InverseSawFunctionComponent => (Bitmap)ResourceManager.GetObject("InverseSawFunctionComponent", resourceCulture);

	internal static Bitmap IsTrueToIndexComponent => (Bitmap)ResourceManager.GetObject("IsTrueToIndexComponent", resourceCulture);

	internal static Bitmap JoinClosedCurvesComponent => (Bitmap)ResourceManager.GetObject("JoinClosedCurvesComponent", resourceCulture);

	internal static Bitmap KernelWeights => (Bitmap)ResourceManager.GetObject("KernelWeights", resourceCulture);

	internal static Bitmap Lake => (Bitmap)ResourceManager.GetObject("Lake", resourceCulture);

	internal static Bitmap LaplacianSmoothingComponent => (Bitmap)ResourceManager.GetObject("LaplacianSmoothingComponent", resourceCulture);

	internal static Bitmap LicenceInfoComponent => (Bitmap)ResourceManager.GetObject("LicenceInfoComponent", resourceCulture);

	internal static Bitmap LogComponent => (Bitmap)ResourceManager.GetObject("LogComponent", resourceCulture);

	internal static Bitmap LoxodromeComponent => (Bitmap)ResourceManager.GetObject("LoxodromeComponent", resourceCulture);

	internal static Bitmap MaterialComplexComponent => (Bitmap)ResourceManager.GetObject("MaterialComplexComponent", resourceCulture);

	internal static Bitmap MaterialSimpleComponent => (Bitmap)ResourceManager.GetObject("MaterialSimpleComponent", resourceCulture);

	internal static Bitmap MaterialTexturesComponent => (Bitmap)ResourceManager.GetObject("MaterialTexturesComponent", resourceCulture);

	internal static Bitmap MazeAdvancedComponent => (Bitmap)ResourceManager.GetObject("MazeAdvancedComponent", resourceCulture);

	internal static Bitmap MazeComponent => (Bitmap)ResourceManager.GetObject("MazeComponent", resourceCulture);

	internal static Bitmap MeanColor => (Bitmap)ResourceManager.GetObject("MeanColor", resourceCulture);

	internal static Bitmap MedialAxisFromCurveComponent => (Bitmap)ResourceManager.GetObject("MedialAxisFromCurveComponent", resourceCulture);

	internal static Bitmap MergeScalarField => (Bitmap)ResourceManager.GetObject("MergeScalarField", resourceCulture);

	internal static Bitmap MeshAmbienOcclusionComponent => (Bitmap)ResourceManager.GetObject("MeshAmbienOcclusionComponent", resourceCulture);

	internal static Bitmap MeshAmbienOcclusionSphereComponent => (Bitmap)ResourceManager.GetObject("MeshAmbienOcclusionSphereComponent", resourceCulture);

	internal static Bitmap MeshAmbienOcclusionSunComponent => (Bitmap)ResourceManager.GetObject("MeshAmbienOcclusionSunComponent", resourceCulture);

	internal static Bitmap MeshBumpComponent => (Bitmap)ResourceManager.GetObject("MeshBumpComponent", resourceCulture);

	internal static Bitmap MeshCageComponent => (Bitmap)ResourceManager.GetObject("MeshCageComponent", resourceCulture);

	internal static Bitmap MeshCommonModelsComponent => (Bitmap)ResourceManager.GetObject("MeshCommonModelsComponent", resourceCulture);

	internal static Bitmap meshCoordinatesToUV => (Bitmap)ResourceManager.GetObject("meshCoordinatesToUV", resourceCulture);

	internal static Bitmap MeshCurvatureAroundEdge => (Bitmap)ResourceManager.GetObject("MeshCurvatureAroundEdge", resourceCulture);

	internal static Bitmap MeshDeformationMeasure => (Bitmap)ResourceManager.GetObject("MeshDeformationMeasure", resourceCulture);

	internal static Bitmap MEshEdgeIndexToTrue => (Bitmap)ResourceManager.GetObject("MEshEdgeIndexToTrue", resourceCulture);

	internal static Bitmap MeshFanDisk => (Bitmap)ResourceManager.GetObject("MeshFanDisk", resourceCulture);

	internal static Bitmap MeshFlowFieldComponent => (Bitmap)ResourceManager.GetObject("MeshFlowFieldComponent", resourceCulture);

	internal static Bitmap MeshFlowVectorComponent => (Bitmap)ResourceManager.GetObject("MeshFlowVectorComponent", resourceCulture);

	internal static Bitmap MeshFlowVectorExtComponent => (Bitmap)ResourceManager.GetObject("MeshFlowVectorExtComponent", resourceCulture);

	internal static Bitmap MeshGradiantComponent => (Bitmap)ResourceManager.GetObject("MeshGradiantComponent", resourceCulture);

	internal static Bitmap MeshGradientFlowComponent => (Bitmap)ResourceManager.GetObject("MeshGradientFlowComponent", resourceCulture);

	internal static Bitmap MeshGrooveComponent => (Bitmap)ResourceManager.GetObject("MeshGrooveComponent", resourceCulture);

	internal static Bitmap MeshIdVertex => (Bitmap)ResourceManager.GetObject("MeshIdVertex", resourceCulture);

	internal static Bitmap MeshIsoLinesComponent => (Bitmap)ResourceManager.GetObject("MeshIsoLinesComponent", resourceCulture);

	internal static Bitmap MeshIsoLinesExtComponent => (Bitmap)ResourceManager.GetObject("MeshIsoLinesExtComponent", resourceCulture);

	internal static Bitmap MeshIsoSplittingComponent => (Bitmap)ResourceManager.GetObject("MeshIsoSplittingComponent", resourceCulture);

	internal static Bitmap MeshIsoSplittingExtComponent => (Bitmap)ResourceManager.GetObject("MeshIsoSplittingExtComponent", resourceCulture);

	internal static Bitmap MeshMapComponent => (Bitmap)ResourceManager.GetObject("MeshMapComponent", resourceCulture);

	internal static Bitmap MeshNakedEdgesComponent => (Bitmap)ResourceManager.GetObject("MeshNakedEdgesComponent", resourceCulture);

	internal static Bitmap MeshNakedVerticesComponent => (Bitmap)ResourceManager.GetObject("MeshNakedVerticesComponent", resourceCulture);

	internal static Bitmap MeshPerpandicularVertors => (Bitmap)ResourceManager.GetObject("MeshPerpandicularVertors", resourceCulture);

	internal static Bitmap MeshRandomComponent => (Bitmap)ResourceManager.GetObject("MeshRandomComponent", resourceCulture);

	internal static Bitmap MeshRemoveColorComponent => (Bitmap)ResourceManager.GetObject("MeshRemoveColorComponent", resourceCulture);

	internal static Bitmap MeshRotateVectorComponent => (Bitmap)ResourceManager.GetObject("MeshRotateVectorComponent", resourceCulture);

	internal static Bitmap MeshShellFActor => (Bitmap)ResourceManager.GetObject("MeshShellFActor", resourceCulture);

	internal static Bitmap MeshSphereIcosahedronComponent => (Bitmap)ResourceManager.GetObject("MeshSphereIcosahedronComponent", resourceCulture);

	internal static Bitmap MeshSplitOnEdgeVAlleyComponent => (Bitmap)ResourceManager.GetObject("MeshSplitOnEdgeVAlleyComponent", resourceCulture);

	internal static Bitmap MeshSplitOnEdgeVAlleyLicComponent => (Bitmap)ResourceManager.GetObject("MeshSplitOnEdgeVAlleyLicComponent", resourceCulture);

	internal static Bitmap MeshSplitOnEdgeVAlleyRoundedComponent => (Bitmap)ResourceManager.GetObject("MeshSplitOnEdgeVAlleyRoundedComponent", resourceCulture);

	internal static Bitmap MeshSteppedBump => (Bitmap)ResourceManager.GetObject("MeshSteppedBump", resourceCulture);

	internal static Bitmap MeshToVectorWithGivenSlopeComponent => (Bitmap)ResourceManager.GetObject("MeshToVectorWithGivenSlopeComponent", resourceCulture);

	internal static Bitmap MeshUVComponent => (Bitmap)ResourceManager.GetObject("MeshUVComponent", resourceCulture);

	internal static Bitmap MeshUVtoPointsComponent => (Bitmap)ResourceManager.GetObject("MeshUVtoPointsComponent", resourceCulture);

	internal static Bitmap meshweightToUV => (Bitmap)ResourceManager.GetObject("meshweightToUV", resourceCulture);

	internal static Bitmap MeshWeldComponent => (Bitmap)ResourceManager.GetObject("MeshWeldComponent", resourceCulture);

	internal static Bitmap NautilusCategoryIcon => (Bitmap)ResourceManager.GetObject("NautilusCategoryIcon", resourceCulture);

	internal static Bitmap NautilusIcon => (Bitmap)ResourceManager.GetObject("NautilusIcon", resourceCulture);

	internal static Bitmap NewComponent => (Bitmap)ResourceManager.GetObject("NewComponent", resourceCulture);

	internal static Bitmap Noise1DComponent => (Bitmap)ResourceManager.GetObject("Noise1DComponent", resourceCulture);

	internal static Bitmap NoiseBlenderComponent => (Bitmap)ResourceManager.GetObject("NoiseBlenderComponent", resourceCulture);

	internal static Bitmap NoiseField2DComponent => (Bitmap)ResourceManager.GetObject("NoiseField2DComponent", resourceCulture);

	internal static Bitmap NoiseField3DComponent => (Bitmap)ResourceManager.GetObject("NoiseField3DComponent", resourceCulture);

	internal static Bitmap NoiseField3dSteppedComponent => (Bitmap)ResourceManager.GetObject("NoiseField3dSteppedComponent", resourceCulture);

	internal static Bitmap NoiseOnMeshComponent => (Bitmap)ResourceManager.GetObject("NoiseOnMeshComponent", resourceCulture);

	internal static Bitmap ObjectToImage => (Bitmap)ResourceManager.GetObject("ObjectToImage", resourceCulture);

	internal static Bitmap ObjectToScreenAngleComponent => (Bitmap)ResourceManager.GetObject("ObjectToScreenAngleComponent", resourceCulture);

	internal static Bitmap ObjectToScreenComponent => (Bitmap)ResourceManager.GetObject("ObjectToScreenComponent", resourceCulture);

	internal static Bitmap OrientedBoundingBoxPCA => (Bitmap)ResourceManager.GetObject("OrientedBoundingBoxPCA", resourceCulture);

	internal static Bitmap PackOnGridComponent => (Bitmap)ResourceManager.GetObject("PackOnGridComponent", resourceCulture);

	internal static Bitmap PackOnUnitGridComponent => (Bitmap)ResourceManager.GetObject("PackOnUnitGridComponent", resourceCulture);

	internal static Bitmap PathsFromLines => (Bitmap)ResourceManager.GetObject("PathsFromLines", resourceCulture);

	internal static Bitmap PermutationsComponent => (Bitmap)ResourceManager.GetObject("PermutationsComponent", resourceCulture);

	internal static Bitmap PictToAscii => (Bitmap)ResourceManager.GetObject("PictToAscii", resourceCulture);

	internal static Bitmap PlaneInsideObjectComponent => (Bitmap)ResourceManager.GetObject("PlaneInsideObjectComponent", resourceCulture);

	internal static Bitmap PlanetCoordinates => (Bitmap)ResourceManager.GetObject("PlanetCoordinates", resourceCulture);

	internal static Bitmap PlanetNamesComponent => (Bitmap)ResourceManager.GetObject("PlanetNamesComponent", resourceCulture);

	internal static Bitmap PointsToSquareImageComponent => (Bitmap)ResourceManager.GetObject("PointsToSquareImageComponent", resourceCulture);

	internal static Bitmap PointToUVCoordinatesComponent => (Bitmap)ResourceManager.GetObject("PointToUVCoordinatesComponent", resourceCulture);

	internal static Bitmap PoissonDiskSampling => (Bitmap)ResourceManager.GetObject("PoissonDiskSampling", resourceCulture);

	internal static Bitmap PolygonalSpiral => (Bitmap)ResourceManager.GetObject("PolygonalSpiral", resourceCulture);

	internal static Bitmap PolylineExtrudeAlongMeshSingleSideComponent => (Bitmap)ResourceManager.GetObject("PolylineExtrudeAlongMeshSingleSideComponent", resourceCulture);

	internal static Bitmap PolylineExtrudeBothSideComponent => (Bitmap)ResourceManager.GetObject("PolylineExtrudeBothSideComponent", resourceCulture);

	internal static Bitmap PolylineSlabComponent => (Bitmap)ResourceManager.GetObject("PolylineSlabComponent", resourceCulture);

	internal static Bitmap PolylineSpiralComponent => (Bitmap)ResourceManager.GetObject("PolylineSpiralComponent", resourceCulture);

	internal static Bitmap PolylineToArchesComponent => (Bitmap)ResourceManager.GetObject("PolylineToArchesComponent", resourceCulture);

	internal static Bitmap PolylineToArcsAndLinesComponent => (Bitmap)ResourceManager.GetObject("PolylineToArcsAndLinesComponent", resourceCulture);

	internal static Bitmap PopulateBoxRandomlyFastComponent => (Bitmap)ResourceManager.GetObject("PopulateBoxRandomlyFastComponent", resourceCulture);

	internal static Bitmap PopulateBoxUniformComponent => (Bitmap)ResourceManager.GetObject("PopulateBoxUniformComponent", resourceCulture);

	internal static Bitmap PopulateImageComponent => (Bitmap)ResourceManager.GetObject("PopulateImageComponent", resourceCulture);

	internal static Bitmap PopulateMeshComponent => (Bitmap)ResourceManager.GetObject("PopulateMeshComponent", resourceCulture);

	internal static Bitmap QuadMeshStripperComponent => (Bitmap)ResourceManager.GetObject("QuadMeshStripperComponent", resourceCulture);

	internal static Bitmap RadiusInterpolateComponent => (Bitmap)ResourceManager.GetObject("RadiusInterpolateComponent", resourceCulture);

	internal static Bitmap RandomVectorsComponents => (Bitmap)ResourceManager.GetObject("RandomVectorsComponents", resourceCulture);

	internal static Bitmap ReactionBelousovComponent => (Bitmap)ResourceManager.GetObject("ReactionBelousovComponent", resourceCulture);

	internal static Bitmap ReactionDiffusionComponent => (Bitmap)ResourceManager.GetObject("ReactionDiffusionComponent", resourceCulture);

	internal static Bitmap ReactionDiffusionExtendedComponent => (Bitmap)ResourceManager.GetObject("ReactionDiffusionExtendedComponent", resourceCulture);

	internal static Bitmap ReactionSnowFlakeComponent => (Bitmap)ResourceManager.GetObject("ReactionSnowFlakeComponent", resourceCulture);

	internal static Bitmap ReadOBJComponent => (Bitmap)ResourceManager.GetObject("ReadOBJComponent", resourceCulture);

	internal static Bitmap ReadSTLComponent => (Bitmap)ResourceManager.GetObject("ReadSTLComponent", resourceCulture);

	internal static Bitmap RectpackSharpComponent => (Bitmap)ResourceManager.GetObject("RectpackSharpComponent", resourceCulture);

	internal static Bitmap RecursiveTransform => (Bitmap)ResourceManager.GetObject("RecursiveTransform", resourceCulture);

	internal static Bitmap RegionToMedialAxisComponent => (Bitmap)ResourceManager.GetObject("RegionToMedialAxisComponent", resourceCulture);

	internal static Bitmap RegionToMeshComponent => (Bitmap)ResourceManager.GetObject("RegionToMeshComponent", resourceCulture);

	internal static Bitmap RegionToRoof => (Bitmap)ResourceManager.GetObject("RegionToRoof", resourceCulture);

	internal static Bitmap ReRollComponent => (Bitmap)ResourceManager.GetObject("ReRollComponent", resourceCulture);

	internal static Bitmap RgbToCMYKComponent => (Bitmap)ResourceManager.GetObject("RgbToCMYKComponent", resourceCulture);

	internal static Bitmap RgbToCmykGreyColorComponent => (Bitmap)ResourceManager.GetObject("RgbToCmykGreyColorComponent", resourceCulture);

	internal static Bitmap SawFunctionComponent => (Bitmap)ResourceManager.GetObject("SawFunctionComponent", resourceCulture);

	internal static Bitmap ScalarToVectorComponent => (Bitmap)ResourceManager.GetObject("ScalarToVectorComponent", resourceCulture);

	internal static Bitmap Shatter_Angle => (Bitmap)ResourceManager.GetObject("Shatter_Angle", resourceCulture);

	internal static Bitmap shatterByLength => (Bitmap)ResourceManager.GetObject("shatterByLength", resourceCulture);

	internal static Bitmap SingleLineFillLinesComponent => (Bitmap)ResourceManager.GetObject("SingleLineFillLinesComponent", resourceCulture);

	internal static Bitmap SingleLineFillOffsetComponent => (Bitmap)ResourceManager.GetObject("SingleLineFillOffsetComponent", resourceCulture);

	internal static Bitmap SingleLineFillSinusComponent => (Bitmap)ResourceManager.GetObject("SingleLineFillSinusComponent", resourceCulture);

	internal static Bitmap SingleLineFillSpiralComponentl => (Bitmap)ResourceManager.GetObject("SingleLineFillSpiralComponentl", resourceCulture);

	internal static Bitmap SingleLineFillZigZagComponent => (Bitmap)ResourceManager.GetObject("SingleLineFillZigZagComponent", resourceCulture);

	internal static Bitmap SmoothingWeightsOnMesh1Component => (Bitmap)ResourceManager.GetObject("SmoothingWeightsOnMesh1Component", resourceCulture);

	internal static Bitmap SmoothingWeightsOnMesh2Component => (Bitmap)ResourceManager.GetObject("SmoothingWeightsOnMesh2Component", resourceCulture);

	internal static Bitmap SmoothNetworkOfLinesComponent => (Bitmap)ResourceManager.GetObject("SmoothNetworkOfLinesComponent", resourceCulture);

	internal static Bitmap SmoothNetworkOfLinesDanielPikerComponent => (Bitmap)ResourceManager.GetObject("SmoothNetworkOfLinesDanielPikerComponent", resourceCulture);

	internal static Bitmap SmoothVectorOnMeshComponent => (Bitmap)ResourceManager.GetObject("SmoothVectorOnMeshComponent", resourceCulture);

	internal static Bitmap softAttractorComponent => (Bitmap)ResourceManager.GetObject("softAttractorComponent", resourceCulture);

	internal static Bitmap SpinodoidsComponent => (Bitmap)ResourceManager.GetObject("SpinodoidsComponent", resourceCulture);

	internal static Bitmap Spiral4DComponent => (Bitmap)ResourceManager.GetObject("Spiral4DComponent", resourceCulture);

	internal static Bitmap SpiralComponent => (Bitmap)ResourceManager.GetObject("SpiralComponent", resourceCulture);

	internal static Bitmap SpiralConstantDistanceOnSphereComponent => (Bitmap)ResourceManager.GetObject("SpiralConstantDistanceOnSphereComponent", resourceCulture);

	internal static Bitmap SpiralFermatComponent => (Bitmap)ResourceManager.GetObject("SpiralFermatComponent", resourceCulture);

	internal static Bitmap SpiralFromPolyline => (Bitmap)ResourceManager.GetObject("SpiralFromPolyline", resourceCulture);

	internal static Bitmap SpiralFromPolylineGraphMapperComponent => (Bitmap)ResourceManager.GetObject("SpiralFromPolylineGraphMapperComponent", resourceCulture);

	internal static Bitmap SpiralLogarithmicComponent => (Bitmap)ResourceManager.GetObject("SpiralLogarithmicComponent", resourceCulture);

	internal static Bitmap SpiralLogarithmicRadiusComponent => (Bitmap)ResourceManager.GetObject("SpiralLogarithmicRadiusComponent", resourceCulture);

	internal static Bitmap SpiralOffsetSimpleFromPolylineComponent => (Bitmap)ResourceManager.GetObject("SpiralOffsetSimpleFromPolylineComponent", resourceCulture);

	internal static Bitmap SpiralOfTheodorusComponent => (Bitmap)ResourceManager.GetObject("SpiralOfTheodorusComponent", resourceCulture);

	internal static Bitmap SpiralPlaneComponent => (Bitmap)ResourceManager.GetObject("SpiralPlaneComponent", resourceCulture);

	internal static Bitmap SpiralsFromCurveComponent => (Bitmap)ResourceManager.GetObject("SpiralsFromCurveComponent", resourceCulture);

	internal static Bitmap SplitDisjoinMeshComponent => (Bitmap)ResourceManager.GetObject("SplitDisjoinMeshComponent", resourceCulture);

	internal static Bitmap SplitDisjoinMeshRhComponent => (Bitmap)ResourceManager.GetObject("SplitDisjoinMeshRhComponent", resourceCulture);

	internal static Bitmap SplitMeshAlongEdgesComponent => (Bitmap)ResourceManager.GetObject("SplitMeshAlongEdgesComponent", resourceCulture);

	internal static Bitmap SplitMeshAlongPolylineComponent => (Bitmap)ResourceManager.GetObject("SplitMeshAlongPolylineComponent", resourceCulture);

	internal static Bitmap SquareFunctionComponent => (Bitmap)ResourceManager.GetObject("SquareFunctionComponent", resourceCulture);

	internal static Bitmap StablePositionsComponent => (Bitmap)ResourceManager.GetObject("StablePositionsComponent", resourceCulture);

	internal static Bitmap StringOfPearlsOnCurveComponent => (Bitmap)ResourceManager.GetObject("StringOfPearlsOnCurveComponent", resourceCulture);

	internal static Bitmap StringOfPearlsOnImageComponent => (Bitmap)ResourceManager.GetObject("StringOfPearlsOnImageComponent", resourceCulture);

	internal static Bitmap SubdivideLoopMeshAndWeightsComponent => (Bitmap)ResourceManager.GetObject("SubdivideLoopMeshAndWeightsComponent", resourceCulture);

	internal static Bitmap SubdivideMeshAndWeightsComponent => (Bitmap)ResourceManager.GetObject("SubdivideMeshAndWeightsComponent", resourceCulture);

	internal static Bitmap SubdivideMultimaterialMeshComponent => (Bitmap)ResourceManager.GetObject("SubdivideMultimaterialMeshComponent", resourceCulture);

	internal static Bitmap tabs_bits => (Bitmap)ResourceManager.GetObject("tabs_bits", resourceCulture);

	internal static Bitmap tabs_Make => (Bitmap)ResourceManager.GetObject("tabs_Make", resourceCulture);

	internal static Bitmap tabs_Make2 => (Bitmap)ResourceManager.GetObject("tabs_Make2", resourceCulture);

	internal static Bitmap tabs_regular => (Bitmap)ResourceManager.GetObject("tabs_regular", resourceCulture);

	internal static Bitmap tabs_two => (Bitmap)ResourceManager.GetObject("tabs_two", resourceCulture);

	internal static Bitmap thicknessAnalysisComponent => (Bitmap)ResourceManager.GetObject("thicknessAnalysisComponent", resourceCulture);

	internal static Bitmap TilesFromImage => (Bitmap)ResourceManager.GetObject("TilesFromImage", resourceCulture);

	internal static Bitmap TopologyFromConnectedClosedPolylineComponent => (Bitmap)ResourceManager.GetObject("TopologyFromConnectedClosedPolylineComponent", resourceCulture);

	internal static Bitmap TransformCircleComponent => (Bitmap)ResourceManager.GetObject("TransformCircleComponent", resourceCulture);

	internal static Bitmap TransformField => (Bitmap)ResourceManager.GetObject("TransformField", resourceCulture);

	internal static Bitmap TransformObjectsComponent => (Bitmap)ResourceManager.GetObject("TransformObjectsComponent", resourceCulture);

	internal static Bitmap TreeRadiusTopologyComponent => (Bitmap)ResourceManager.GetObject("TreeRadiusTopologyComponent", resourceCulture);

	internal static Bitmap TreeRibsComponent => (Bitmap)ResourceManager.GetObject("TreeRibsComponent", resourceCulture);

	internal static Bitmap TspFromMeshComponent => (Bitmap)ResourceManager.GetObject("TspFromMeshComponent", resourceCulture);

	internal static Bitmap TspFromTopologyComponent => (Bitmap)ResourceManager.GetObject("TspFromTopologyComponent", resourceCulture);

	internal static Bitmap TspFromTopologyExtComponent => (Bitmap)ResourceManager.GetObject("TspFromTopologyExtComponent", resourceCulture);

	internal static Bitmap TwistedTorusComponent => (Bitmap)ResourceManager.GetObject("TwistedTorusComponent", resourceCulture);

	internal static Bitmap UnrollMeshComponent => (Bitmap)ResourceManager.GetObject("UnrollMeshComponent", resourceCulture);

	internal static Bitmap UV_to_UV_Component => (Bitmap)ResourceManager.GetObject("UV_to_UV_Component", resourceCulture);

	internal static Bitmap ValleysRidgesComponent => (Bitmap)ResourceManager.GetObject("ValleysRidgesComponent", resourceCulture);

	internal static Bitmap VectorEvaluationOnWeightedMesh => (Bitmap)ResourceManager.GetObject("VectorEvaluationOnWeightedMesh", resourceCulture);

	internal static Bitmap VectorOnMeshComponent => (Bitmap)ResourceManager.GetObject("VectorOnMeshComponent", resourceCulture);

	internal static Bitmap VectorOnMeshEdgeComponent => (Bitmap)ResourceManager.GetObject("VectorOnMeshEdgeComponent", resourceCulture);

	internal static Bitmap VoronoiComponent => (Bitmap)ResourceManager.GetObject("VoronoiComponent", resourceCulture);

	internal static Bitmap WeightEvaluationOnWeightedMesh => (Bitmap)ResourceManager.GetObject("WeightEvaluationOnWeightedMesh", resourceCulture);

	internal static Bitmap WeightOnMeshFromCurve => (Bitmap)ResourceManager.GetObject("WeightOnMeshFromCurve", resourceCulture);

	internal static Bitmap WeightOnMeshFromPoints => (Bitmap)ResourceManager.GetObject("WeightOnMeshFromPoints", resourceCulture);

	internal static Bitmap WeightsOnPointFromEquationComponent => (Bitmap)ResourceManager.GetObject("WeightsOnPointFromEquationComponent", resourceCulture);

	internal static Bitmap WordleDocument => (Bitmap)ResourceManager.GetObject("WordleDocument", resourceCulture);

	internal static Bitmap WordleFieldDocument => (Bitmap)ResourceManager.GetObject("WordleFieldDocument", resourceCulture);

	internal static Bitmap WordleFieldRotDocument => (Bitmap)ResourceManager.GetObject("WordleFieldRotDocument", resourceCulture);

	internal static Bitmap XrayAroundComponent => (Bitmap)ResourceManager.GetObject("XrayAroundComponent", resourceCulture);

	internal static Bitmap ZigZagFunctionComponent => (Bitmap)ResourceManager.GetObject("ZigZagFunctionComponent", resourceCulture);

	internal static Bitmap XrayComponent => (Bitmap)ResourceManager.GetObject("XrayComponent", resourceCulture);

	internal static Bitmap ZebraTubeComponent => (Bitmap)ResourceManager.GetObject("ZebraTubeComponent", resourceCulture);

}
