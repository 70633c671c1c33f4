namespace TelreVik
{
    /// <summary>
    /// C# container class for a level, used to convert use in XNA.
    /// </summary>
    public class Level
    {
        private Microsoft.Xna.Framework.Vector3 startVertex;
        private Microsoft.Xna.Framework.Vector3 finishVertex;
        private Microsoft.Xna.Framework.Vector3 startPos;
        private Microsoft.Xna.Framework.Vector3 finishPos;
        /// <summary>
        /// Squared distance between the start and finish vertices, in grid index units rather than
        /// world units; DeterminePathLengthSq must be called after both vertices are set or this
        /// stays 0.
        /// </summary>
        private float pathLengthSq;

        /// <summary>
        /// The start grid vertex location of the level
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 StartVertex
        {
            get { return startVertex; }
            set { startVertex = value; }
        }

        /// <summary>
        /// The finish grid vertex location of the level
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 FinishVertex
        {
            get { return finishVertex; }
            set { finishVertex = value; }
        }

        /// <summary>
        /// The start world coordinates of the level
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 StartPos
        {
            get { return startPos; }
            set { startPos = value; }
        }

        /// <summary>
        /// The finish world coordinates of the level
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 FinishPos
        {
            get { return finishPos; }
            set { finishPos = value; }
        }

        /// <summary>
        /// The squared length of the target "path" from start world coordinate to finish world coordinate.
        /// </summary>
        public float PathLengthSq
        {
            get { return pathLengthSq; }
        }

        /// <summary>
        /// Calculates the value of the private member pathLengthSq as the squared length of the
        /// difference between the startVertex and finishVertex values
        /// </summary>
        public void DeterminePathLengthSq()
        {
            // Uses the vertex indices, not StartPos and FinishPos. For a start of (0,0,0) and a
            // finish of (2,1,0) this gives 4 + 1 + 0 = 5.
            pathLengthSq = (startVertex - finishVertex).LengthSquared();
        }
    }

}
