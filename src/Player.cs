/*
 * Tracks the player as a vertex of the global zone grid plus an integer step offset from 0 to 49
 * on each axis, and moves it a step at a time. Move first tries the target offset within the
 * current vertex. If the offset would pass either end of an axis, the player is instead handed to
 * the neighbouring vertex in Global.twilight.grid, with that offset wrapped to the opposite end.
 * In both cases the move happens only if that vertex's positionIsReachable accepts the offset;
 * otherwise nothing changes. WorldPosition turns the vertex and offset into a scene point.
 */
using Microsoft.Xna.Framework;

namespace TelreVik
{
    public class Player
    {

        private Vector3 position;
        private Vertex currentVertex;
        /// <summary>
        /// Step offsets within currentVertex; Move keeps each one in 0 to PLAYER_NUM_STEPS - 1.
        /// </summary>
        private int x, y, z;        
        private float closestToFinish;

        public Vector3 WorldPosition
        {
            get
            {
                // Offsets are scaled by PLAYER_STEP_DIST, so x = 25 adds 0.5 on X to the vertex's
                // world point.
                return this.currentVertex.GetWorldCoords() + new Vector3(this.x * Global.PLAYER_STEP_DIST, this.y * Global.PLAYER_STEP_DIST, this.z * Global.PLAYER_STEP_DIST);
            }
        }

        public Vertex CurrentVertex
        {
            get
            {
                return this.currentVertex;
            }
            set
            {
                this.currentVertex = value;
            }
        }

        public int X
        {
            get
            {
                return this.x;
            }
            set
            {
                this.x = value;
            }
        }

        public int Y
        {
            get
            {
                return this.y;
            }
            set
            {
                this.y = value;
            }
        }

        public int Z
        {
            get
            {
                return this.z;
            }
            set
            {
                this.z = value;
            }
        }

        // for playtesting only in first 2 levels
        public float ClosestToFinish
        {
            get
            {
                return this.closestToFinish;
            }
            set
            {
                this.closestToFinish = value;
            }
        }
      
        /// <summary>
        /// Leaves CurrentVertex null; WorldPosition and Move need it set before use.
        /// </summary>
        public Player()
        {
        }

        public Player(Vertex v)
            : this()
        {
            this.currentVertex = v;
            this.position = this.currentVertex.GetWorldCoords();
            // Starts at offset (0,0,0), on the vertex itself.
            this.x = this.y = this.z = 0;
        }

        /// <summary>
        /// A delta that carries an offset past either end reaches only the immediate neighbour
        /// vertex, which is entered at offset 0 or 49 whatever the overshoot.
        /// </summary>
        public void Move(int dx, int dy, int dz)
        {

            // Candidate offsets; the player's fields change only after a target passes the
            // reachability test.
            int check_x = this.x + dx;
            int check_y = this.y + dy;
            int check_z = this.z + dz;
            // Target inside the current cell: only the current vertex's element at that offset
            // decides whether the move happens.
            if (check_x >= 0 && check_x < Global.PLAYER_NUM_STEPS && check_y >= 0 && check_y < Global.PLAYER_NUM_STEPS && check_z >= 0 && check_z < Global.PLAYER_NUM_STEPS)
            {
                //reach within this vertex
                if (this.currentVertex.positionIsReachable(check_x, check_y, check_z))
                {
                    this.x = check_x;
                    this.y = check_y;
                    this.z = check_z;
                }
                else
                {
                    
                }
            }
            else
            {
                // Only the first out-of-range axis, in x, y, z order, picks the neighbour. For
                // example, x at 49 with dx = +1 asks for vertex (x+1, y, z).
                Vertex toCheck = null;
                //I know, its an unreadable if statement.  Basically, the only way to get the next vertex
                //is to call get with the appropriate position.  The if statements enforce necessary wraparound
                if (check_x < 0)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x - 1, currentVertex.y, currentVertex.z);
                }
                else if (check_x >= Global.PLAYER_NUM_STEPS)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x + 1, currentVertex.y, currentVertex.z);
                }
                else if (check_y < 0)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x, currentVertex.y - 1, currentVertex.z);
                }
                else if (check_y >= Global.PLAYER_NUM_STEPS)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x, currentVertex.y + 1, currentVertex.z);
                    System.Console.WriteLine("Checking vertex " + currentVertex.x + "," + (currentVertex.y + 1) + "," + currentVertex.z);
                }
                else if (check_z < 0)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x, currentVertex.y, currentVertex.z - 1);
                }
                else if (check_z >= Global.PLAYER_NUM_STEPS)
                {
                    toCheck = Global.twilight.grid.get(currentVertex.x, currentVertex.y, currentVertex.z + 1);
                    System.Console.WriteLine("Checking vertex " + currentVertex.x + "," + currentVertex.y + "," + (currentVertex.z + 1));
                   
                }
                // toCheck is somewhere null if the player is out of the zone
                if (toCheck == null)
                {
                    // Reached when the neighbour lookup gave null: the move is dropped and only a
                    // console message results.
                    if (check_y >= Global.PLAYER_NUM_STEPS)
                    {
                        System.Console.WriteLine("  NO GO +Y" + currentVertex.x + "," + (currentVertex.y + 1) + "," + currentVertex.z);
                    }
                    else
                    {
                       System.Console.WriteLine("  NO GO +Z" + currentVertex.x + "," + (currentVertex.y + 1) + "," + currentVertex.z);
                    }
                }
                else
                {
                    //we're out of the vertex and will either wrap or are on an edge.
                    //wrap if we're not on an edge
                    if (check_x < 0) check_x = Global.PLAYER_NUM_STEPS-1;
                    else if (check_x >= Global.PLAYER_NUM_STEPS) check_x = 0;
                    else if (check_y < 0) check_y = Global.PLAYER_NUM_STEPS-1;
                    else if (check_y >= Global.PLAYER_NUM_STEPS) check_y = 0;
                    else if (check_z < 0) check_z = Global.PLAYER_NUM_STEPS-1;
                    else check_z = 0;
                        

                    //check for active and no obstacles in the next vertex's coordinate
                    if (toCheck.positionIsReachable(check_x, check_y, check_z))
                    {
                        //reachable
                        this.x = check_x;
                        // Reached once the offset was wrapped to the far side of the neighbour (50
                        // becomes 0, -1 becomes 49) and the neighbour's element there proved
                        // active and obstacle-free. The offsets and the vertex change together.
                        this.y = check_y;
                        this.z = check_z;
                        this.currentVertex = toCheck;
                    }
                    else 
                    {
                        //either not there, or an obstacle is in the way
                    }
                }
                
            }
        }
    }
}
