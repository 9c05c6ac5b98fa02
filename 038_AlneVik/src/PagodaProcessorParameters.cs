namespace AlneVik {
	using BelvoVex;
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// This class contains all parameters determining processing.
	/// </summary>
	internal class PagodaProcessorParameters {
		/// <summary>
		/// Processing parameters for the scan processor. The trailing notes on these fields repeat
		/// the constructor defaults, and the constructor is what actually sets them.
		/// </summary>
		private float myConfidenceFilterValue; // 0.2f;			
		private float myMergeRad; //0.07f;				
		private int mySmoothing; //							1
		private bool myIncludePointClouds; //					true
		private int myBorderFilter; //       					0;
		private int mySplitLimit; //       					1000;
		private int mySkipVal; //       						1
		private float mySearchRadFac; //       				10.0f; /// multiples of voxel resolution
		private float myCylFilterDist; //       				0.2f;
		private int myMaxHoleBorderPoints; //       			300;
		private float myMeshSearchRadFac; //       			2.0f;
		private float myMaxAreaSizeForHoleFilling; //       	4.0f;
		private float myMeshSearchRelativeRadiusFactor;
		private float myMeshSearchRelativeRadiusFactorLimitInMillimeters;
		private float myThinningTolerance;
		private float myArtefactFilteringTestRayDistance;
		private float myArtefactFilteringAreaEnlargementSize;
		private float myCollisionPointsMoveDistanceFactor;
		private float myMaximumAllowedCurvatureRatio;
		private float myMaximumAllowedPenetration;
		private float myMaximumAllowedDistance;
		private float myMaximumGapDistance;
		private bool myDoOnlyCollisionDetection;
		private float myStrongArtefactFilteringSpikeAngle;
		private int myStrongArtefactFilteringSpikeNeighborRings;
		private float myStrongArtefactFilteringAreaEnlargementForSmoothing;
		/// <summary>
		/// The minuend and subtrahend paths are not set by the constructor, so they stay null until
		/// their setters are called.
		/// </summary>
		private FilePath myMinuendFilePath;
		private FilePath mySubtrahendFilePath;
		private float myMaxDifferenceForSubtration;
		private float myMaxNormalDeviationForSubtration;
		private int myMinimumSizeOfSubtractionResult;

		/// <summary>
		/// Both export paths default to null and are only set through setExportPath and
		/// setExportPath2.
		/// </summary>
		private FilePath myExportPath = null;
		private FilePath myExportPath2 = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="PagodaProcessorParameters" /> class.
		/// </summary>
		internal PagodaProcessorParameters() {
			// Defaults applied to every new instance. getClone relies on this constructor and then
			// overwrites every field.
			this.myConfidenceFilterValue = 0.2f;
			this.myMergeRad = 0.07f;
			this.mySmoothing = 1;
			this.myIncludePointClouds = true;
			this.myBorderFilter = 0;
			this.mySplitLimit = 1000;
			this.mySkipVal = 1;
			this.mySearchRadFac = 10.0f;
			this.myCylFilterDist = 0.2f;
			this.myMaxHoleBorderPoints = 300;
			this.myMeshSearchRadFac = 2.0f;
			this.myMaxAreaSizeForHoleFilling = 4.0f;
			this.myExportPath = null;
			this.myExportPath2 = null;

			// This factor starts at -1, unlike the other factors, which all start positive.
			this.myMeshSearchRelativeRadiusFactor = -1.0f;
			this.myMeshSearchRelativeRadiusFactorLimitInMillimeters = 0.4f;
			this.myArtefactFilteringTestRayDistance = 0.35f;
			this.myArtefactFilteringAreaEnlargementSize = 1.0f;
			this.myThinningTolerance = 0.01f;
			this.myCollisionPointsMoveDistanceFactor = 0.51f;
			this.myMaximumAllowedCurvatureRatio = 4.0f;
			// Maximum allowed penetration also starts at -1.
			this.myMaximumAllowedPenetration = -1.0f;
			this.myMaximumGapDistance = 0.2f;
			this.myMaximumAllowedDistance = 0.1f;
			this.myDoOnlyCollisionDetection = false;
			this.myStrongArtefactFilteringSpikeAngle = 65.0f;
			this.myStrongArtefactFilteringSpikeNeighborRings = 2;
			this.myStrongArtefactFilteringAreaEnlargementForSmoothing = 1.0f;
			this.myMaxDifferenceForSubtration = 0.15f;
			this.myMaxNormalDeviationForSubtration = 45.0f;
			// This is an int count, unlike the float limits next to it.
			this.myMinimumSizeOfSubtractionResult = 2000;
		}

		/// <summary>
		/// Gets a clone of the parameters.
		/// </summary>
		internal PagodaProcessorParameters getClone() {
			// Builds a field-by-field copy. Any new field must be copied here as well, or clones
			// will silently keep the constructor default.
			PagodaProcessorParameters ret = new PagodaProcessorParameters();
			ret.myConfidenceFilterValue = this.myConfidenceFilterValue;
			ret.myMergeRad = this.myMergeRad;
			ret.mySmoothing = this.mySmoothing;
			ret.myIncludePointClouds = this.myIncludePointClouds;
			ret.myBorderFilter = this.myBorderFilter;
			ret.mySplitLimit = this.mySplitLimit;
			ret.mySkipVal = this.mySkipVal;
			ret.mySearchRadFac = this.mySearchRadFac;
			ret.myCylFilterDist = this.myCylFilterDist;
			ret.myMaxHoleBorderPoints = this.myMaxHoleBorderPoints;
			ret.myMeshSearchRadFac = this.myMeshSearchRadFac;
			ret.myMaxAreaSizeForHoleFilling = this.myMaxAreaSizeForHoleFilling;
			// FilePath values are assigned directly, so the clone holds the same path values as
			// the original.
			ret.myExportPath = this.myExportPath;
			ret.myExportPath2 = this.myExportPath2;

			ret.myMeshSearchRelativeRadiusFactor = this.myMeshSearchRelativeRadiusFactor;
			ret.myMeshSearchRelativeRadiusFactorLimitInMillimeters =
					this.myMeshSearchRelativeRadiusFactorLimitInMillimeters;
			ret.myThinningTolerance = this.myThinningTolerance;
			ret.myArtefactFilteringTestRayDistance = this.myArtefactFilteringTestRayDistance;
			ret.myArtefactFilteringAreaEnlargementSize = this.myArtefactFilteringAreaEnlargementSize;
			ret.myCollisionPointsMoveDistanceFactor = this.myCollisionPointsMoveDistanceFactor;
			ret.myMaximumAllowedCurvatureRatio = this.myMaximumAllowedCurvatureRatio;
			ret.myMaximumAllowedPenetration = this.myMaximumAllowedPenetration;
			ret.myMaximumAllowedDistance = this.myMaximumAllowedDistance;
			ret.myMaximumGapDistance = this.myMaximumGapDistance;
			ret.myDoOnlyCollisionDetection = this.myDoOnlyCollisionDetection;
			ret.myStrongArtefactFilteringSpikeAngle = this.myStrongArtefactFilteringSpikeAngle;
			ret.myStrongArtefactFilteringSpikeNeighborRings = this.myStrongArtefactFilteringSpikeNeighborRings;
			ret.myStrongArtefactFilteringAreaEnlargementForSmoothing =
					this.myStrongArtefactFilteringAreaEnlargementForSmoothing;
            ret.myMaxDifferenceForSubtration = this.myMaxDifferenceForSubtration;
            ret.myMaxNormalDeviationForSubtration = this.myMaxNormalDeviationForSubtration;
            ret.myMinimumSizeOfSubtractionResult = this.myMinimumSizeOfSubtractionResult;
            // The subtraction paths are copied last. They are copied like every other field, even
            // though the constructor never sets them.
            ret.myMinuendFilePath = this.myMinuendFilePath;
            ret.mySubtrahendFilePath = this.mySubtrahendFilePath;
            // Keeps the source instance reachable until every field has been read.
            GC.KeepAlive(this);
            return ret;
		}

		// setters

		/// <summary>
		/// Sets the confidence filter.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setConfidenceFilter(float f) {
			this.myConfidenceFilterValue = f;
		}

		/// <summary>
		/// Sets the merge radius.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setMergeRadius(float f) {
			this.myMergeRad = f;
		}

		/// <summary>
		/// Sets the smoothing factor.
		/// </summary>
		/// <param name="i">The i</param>
		internal void setSmoothingFactor(int i) {
			this.mySmoothing = i;
		}

		/// <summary>
		/// Sets the include point clouds.
		/// </summary>
		/// <param name="b">The b</param>
		internal void setIncludePointClouds([MarshalAs(UnmanagedType.U1)] bool b) {
			// MarshalAs U1 marshals this bool as a single byte if it is passed to native code,
			// which keeps it the same width as the native side.
			this.myIncludePointClouds = b;
		}

		/// <summary>
		/// Sets the border filter.
		/// </summary>
		/// <param name="i">The i</param>
		internal void setBorderFilter(int i) {
			this.myBorderFilter = i;
		}

		/// <summary>
		/// Sets the split limit.
		/// </summary>
		/// <param name="i">The i</param>
		internal void setSplitLimit(int i) {
			this.mySplitLimit = i;
		}

		/// <summary>
		/// Sets the skip value.
		/// </summary>
		/// <param name="i">The i</param>
		internal void setSkipValue(int i) {
			this.mySkipVal = i;
		}

		/// <summary>
		/// Sets the search radius factor.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setSearchRadiusFactor(float f) {
			this.mySearchRadFac = f;
		}

		/// <summary>
		/// Sets the cyl filter distance.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setCylFilterDistance(float f) {
			this.myCylFilterDist = f;
		}

		/// <summary>
		/// Sets the maximum hole border points.
		/// </summary>
		/// <param name="i">The i</param>
		internal void setMaxHoleBorderPoints(int i) {
			this.myMaxHoleBorderPoints = i;
		}

		/// <summary>
		/// Sets the mesh search radius factor.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setMeshSearchRadiusFactor(float f) {
			this.myMeshSearchRadFac = f;
		}

		/// <summary>
		/// Sets the maximum area size for hole filling.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setMaxAreaSizeForHoleFilling(float f) {
			this.myMaxAreaSizeForHoleFilling = f;
		}

		/// <summary>
		/// Sets the mesh search relative radius factor.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setMeshSearchRelativeRadiusFactor(float f) {
			this.myMeshSearchRelativeRadiusFactor = f;
		}

		/// <summary>
		/// Sets the mesh search relative radius factor limit.
		/// </summary>
		/// <param name="f">The f</param>
		internal void setMeshSearchRelativeRadiusFactorLimit(float f) {
			this.myMeshSearchRelativeRadiusFactorLimitInMillimeters = f;
		}

		/// <summary>Sets the thinning tolerance.</summary>
		/// <param name="value">The value.</param>
		internal void setThinningTolerance(float value) {
			this.myThinningTolerance = value;
		}

		/// <summary>Sets the artefact filtering test ray distance.</summary>
		/// <param name="f">The f.</param>
		internal void setArtefactFilteringTestRayDistance(float f) {
			this.myArtefactFilteringTestRayDistance = f;
		}

		/// <summary>Sets the artefact filtering area enlargement size.</summary>
		/// <param name="f">The f.</param>
		internal void setArtefactFilteringAreaEnlargementSize(float f) {
			this.myArtefactFilteringAreaEnlargementSize = f;
		}

		/// <summary>Sets the collision points move distance factor.</summary>
		/// <param name="f">The f.</param>
		internal void setCollisionPointsMoveDistanceFactor(float f) {
			this.myCollisionPointsMoveDistanceFactor = f;
		}

		/// <summary>Sets the maximum allowed curvature ratio.</summary>
		/// <param name="f">The f.</param>
		internal void setMaximumAllowedCurvatureRatio(float f) {
			this.myMaximumAllowedCurvatureRatio = f;
		}

		/// <summary>Sets the maximum allowed distance.</summary>
		/// <param name="f">The f.</param>
		internal void setMaximumAllowedDistance(float f) {
			this.myMaximumAllowedDistance = f;
		}

		/// <summary>Sets the maximum allowed penetration.</summary>
		/// <param name="f">The f.</param>
		internal void setMaximumAllowedPenetration(float f) {
			this.myMaximumAllowedPenetration = f;
		}

		/// <summary>Sets the maximum gap distance.</summary>
		/// <param name="f">The f.</param>
		internal void setMaximumGapDistance(float f) {
			this.myMaximumGapDistance = f;
		}

		/// <summary>Sets the do only collision detection.</summary>
		/// <param name="b">if set to <c>true</c> [b].</param>
		internal void setDoOnlyCollisionDetection([MarshalAs(UnmanagedType.U1)] bool b) {
			this.myDoOnlyCollisionDetection = b;
		}

		/// <summary>Sets the strong artefact filtering spike angle.</summary>
		/// <param name="f">The f.</param>
		internal void setStrongArtefactFilteringSpikeAngle(float f) {
			this.myStrongArtefactFilteringSpikeAngle = f;
		}

		/// <summary>Sets the strong artefact filtering spike neighbor rings.</summary>
		/// <param name="i">The i.</param>
		internal void setStrongArtefactFilteringSpikeNeighborRings(int i) {
			this.myStrongArtefactFilteringSpikeNeighborRings = i;
		}

		/// <summary>Sets the strong artefact filtering area enlargement for smoothing.</summary>
		/// <param name="f">The f.</param>
		internal void setStrongArtefactFilteringAreaEnlargementForSmoothing(float f) {
			this.myStrongArtefactFilteringAreaEnlargementForSmoothing = f;
		}

        /// <summary>Sets the max difference for subtration.</summary>
        /// <param name="f">The f.</param>
        internal void setMaxDifferenceForSubtration(float f)
        {
            this.myMaxDifferenceForSubtration = f;
        }

        /// <summary>Sets the max normal deviation for subtration.</summary>
        /// <param name="f">The f.</param>
        internal void setMaxNormalDeviationForSubtration(float f)
        {
            this.myMaxNormalDeviationForSubtration = f;
        }

        /// <summary>Sets the minimum size of subtraction result.</summary>
        /// <param name="i">The i.</param>
        internal void setMinimumSizeOfSubtractionResult(int i)
        {
            this.myMinimumSizeOfSubtractionResult = i;
        }

        /// <summary>
        /// Sets the minuend mesh path for subtraction. Until this is called the path is null.
        /// </summary>
        internal void setMinuendPathForSubtraction(FilePath path)
        {
            this.myMinuendFilePath = path;
        }

        /// <summary>
        /// Sets the subtrahend mesh path for subtraction. Until this is called the path is null.
        /// </summary>
        internal void setSubtrahendPathForSubtraction(FilePath path)
        {
            this.mySubtrahendFilePath = path;
        }

        /// <summary>
        /// Sets the first export path. Passing null restores the default.
        /// </summary>
        internal void setExportPath(FilePath path)
        {
            this.myExportPath = path;
        }

        /// <summary>
        /// Sets the second export path. It is stored independently of the first.
        /// </summary>
        internal void setExportPath2(FilePath path)
        {
            this.myExportPath2 = path;
        }
        // getters

        /// <summary>
        /// Gets the confidence filter.
        /// </summary>
        internal float getConfidenceFilter() {
			return this.myConfidenceFilterValue;
		}

		/// <summary>
		/// Gets the merge radius.
		/// </summary>
		internal float getMergeRadius() {
			return this.myMergeRad;
		}

		/// <summary>
		/// Gets the smoothing factor.
		/// </summary>
		internal int getSmoothingFactor() {
			return this.mySmoothing;
		}

		/// <summary>
		/// Gets the include point clouds.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool getIncludePointClouds() {
			return this.myIncludePointClouds;
		}

		/// <summary>
		/// Gets the border filter.
		/// </summary>
		internal int getBorderFilter() {
			return this.myBorderFilter;
		}

		/// <summary>
		/// Gets the split limit.
		/// </summary>
		internal int getSplitLimit() {
			return this.mySplitLimit;
		}

		/// <summary>
		/// Gets the skip value.
		/// </summary>
		internal int getSkipValue() {
			return this.mySkipVal;
		}

		/// <summary>
		/// Gets the search radius factor.
		/// </summary>
		internal float getSearchRadiusFactor() {
			return this.mySearchRadFac;
		}

		/// <summary>
		/// Gets the cyl filter distance.
		/// </summary>
		internal float getCylFilterDistance() {
			return this.myCylFilterDist;
		}

		/// <summary>
		/// Gets the maximum hole border points.
		/// </summary>
		internal int getMaxHoleBorderPoints() {
			return this.myMaxHoleBorderPoints;
		}

		/// <summary>
		/// Gets the mesh search radius factor.
		/// </summary>
		internal float getMeshSearchRadiusFactor() {
			return this.myMeshSearchRadFac;
		}

		/// <summary>
		/// Gets the maximum area size for hole filling.
		/// </summary>
		internal float getMaxAreaSizeForHoleFilling() {
			return this.myMaxAreaSizeForHoleFilling;
		}

		/// <summary>
		/// Gets the mesh search relative radius factor.
		/// </summary>
		internal float getMeshSearchRelativeRadiusFactor() {
			return this.myMeshSearchRelativeRadiusFactor;
		}

		/// <summary>
		/// Gets the mesh search relative radius factor limit.
		/// </summary>
		internal float getMeshSearchRelativeRadiusFactorLimit() {
			return this.myMeshSearchRelativeRadiusFactorLimitInMillimeters;
		}

		/// <summary>
		/// Gets the thinning tolerance.
		/// </summary>
		internal float getThinningTolerance() {
			return this.myThinningTolerance;
		}

		/// <summary>
		/// Gets the artefact filtering test ray distance.
		/// </summary>
		internal float getArtefactFilteringTestRayDistance() {
			return this.myArtefactFilteringTestRayDistance;
		}

		/// <summary>
		/// Gets the artefact filtering area enlargement size.
		/// </summary>
		internal float getArtefactFilteringAreaEnlargementSize() {
			return this.myArtefactFilteringAreaEnlargementSize;
		}

		/// <summary>
		/// Gets the collision points move distance factor.
		/// </summary>
		internal float getCollisionPointsMoveDistanceFactor() {
			return this.myCollisionPointsMoveDistanceFactor;
		}

		/// <summary>
		/// Gets the maximum allowed curvature ratio.
		/// </summary>
		internal float getMaximumAllowedCurvatureRatio() {
			return this.myMaximumAllowedCurvatureRatio;
		}

		/// <summary>
		/// Gets the maximum allowed penetration.
		/// </summary>
		internal float getMaximumAllowedPenetration() {
			return this.myMaximumAllowedPenetration;
		}

		/// <summary>
		/// Gets the maximum allowed distance.
		/// </summary>
		internal float getMaximumAllowedDistance() {
			return this.myMaximumAllowedDistance;
		}

		/// <summary>
		/// Gets the maximum gap distance.
		/// </summary>
		internal float getMaximumGapDistance() {
			return this.myMaximumGapDistance;
		}

		/// <summary>
		/// Gets the do only collision detection.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool getDoOnlyCollisionDetection() {
			return this.myDoOnlyCollisionDetection;
		}

		/// <summary>
		/// Gets the strong artefact filtering spike angle.
		/// </summary>
		internal float getStrongArtefactFilteringSpikeAngle() {
			return this.myStrongArtefactFilteringSpikeAngle;
		}

		/// <summary>
		/// Gets the strong artefact filtering spike neighbor rings.
		/// </summary>
		internal int getStrongArtefactFilteringSpikeNeighborRings() {
			return this.myStrongArtefactFilteringSpikeNeighborRings;
		}

		/// <summary>
		/// Gets the strong artefact filtering area enlargement for smoothing.
		/// </summary>
		internal float getStrongArtefactFilteringAreaEnlargementForSmoothing() {
			return this.myStrongArtefactFilteringAreaEnlargementForSmoothing;
		}
        /// <summary>
        /// Returns null unless setMinuendPathForSubtraction has been called.
        /// </summary>
        internal FilePath getMinuendPathForSubtraction()
        {
            return this.myMinuendFilePath;
        }
        /// <summary>
        /// Returns null unless setSubtrahendPathForSubtraction has been called.
        /// </summary>
        internal FilePath getSubtrahendPathForSubtraction()
        {
            return this.mySubtrahendFilePath;
        }

        internal float getMaxDifferenceForSubtration()
        {
            return this.myMaxDifferenceForSubtration;
        }
        internal float getMaxNormalDeviationForSubtration()
        {
            return this.myMaxNormalDeviationForSubtration;
        }
        internal int getMinimumSizeOfSubtractionResult()
        {
            return this.myMinimumSizeOfSubtractionResult;
        }
        /// <summary>
        /// Returns null unless setExportPath has been called.
        /// </summary>
        internal FilePath getExportPath()
        {
            return this.myExportPath;
        }

        /// <summary>
        /// Returns null unless setExportPath2 has been called.
        /// </summary>
        internal FilePath getExportPath2()
        {
            return this.myExportPath2;
        }
    }
}
