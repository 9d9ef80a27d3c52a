/*
 * Supplies the callbacks that ShortestPathGraphSearch uses to search the tile grid, and
 * TestObstacles drives one search from end to end. The search works in step offsets: Expand yields
 * them, and ApplyAction adds one to a tile. TestObstacles rebuilds absolute tiles from the
 * returned steps, reduces them to corners with physics raycasts, and draws those corners into a
 * LineRenderer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortestPathFinder : IShortestPath<Vector2i, Vector2i> {
	int numTileChecks = 0;
	bool moveDiagonal = true;
	
	public void TestObstacles(Vector2i tp0, Vector2i tp1, LineRenderer OutputLine) {
		
		moveDiagonal = true;
		numTileChecks = 0;
		ShortestPathGraphSearch<Vector2i, Vector2i> gs = new ShortestPathGraphSearch<Vector2i, Vector2i>(this);
		List<Vector2i> path = gs.GetShortestPath(tp0, tp1);

        if (path == null)
        {
            return;
        }

		if ( path.Count > 0 ) {
			Utils.DebugLog(numTileChecks);
			
			// The returned path holds steps. Prepending the start lets the loop below accumulate
			// them into tiles, so start (2,3) with steps (1,0),(1,1) gives (3,3),(4,4).
			path.Insert( 0, tp0 );
			Vector2i state = tp0;
			for (int i = 1; i < path.Count; i++) {
				state = ApplyAction( state, path[i] );
				path[i]=state;
			}

			// Reduce the list of tiles down to only the turn corners
			List<Vector2i> corners = new List<Vector2i> ();
			// From each start tile, later tiles are tried in order, and the tile before the first
			// blocked ray is recorded as a corner. The first and the last tile are always added.
			for (int i = 0; i < path.Count; i++) {
				Vector2i start = path[i];
				if ( i == path.Count-1 ) {
					corners.Add ( path[i] );
					continue;
				}
				if ( i == 0 ) {
					corners.Add ( start );
				}
				// Tile centres are 0.25 units apart, with grid y mapped to negative world z. Tile
				// (2,3) becomes (0.625, 0.125, -0.875).
				Vector3 startWorldPos = new Vector3( start.x*0.25f+0.125f, 0.125f, -start.y*0.25f-0.125f );
				for(int j = i+1; j < path.Count; j++ ) {
					Vector2i candidateEnd = path[j];
					Vector3 endWorldPos = new Vector3( candidateEnd.x*0.25f+0.125f, 0.125f, -candidateEnd.y*0.25f-0.125f );
					if ( Physics.Raycast( startWorldPos, (endWorldPos-startWorldPos).normalized, (endWorldPos-startWorldPos).magnitude ) ) {
						corners.Add ( path[j-1] );
						i = j-1;
						break;
					}
				}
			}
	
			// Debug draw the path
			OutputLine.SetVertexCount(corners.Count);
			int k = 0;
			foreach ( Vector2i v in corners ) {
				OutputLine.SetPosition(k, new Vector3(v.x*0.25f+0.125f, 0.25f, -v.y*0.25f-0.125f));
				k++;
			}
		}
	}

	public float Heuristic( Vector2i fromLocation, Vector2i toLocation ) {
		Vector2i d = fromLocation-toLocation;
		float dist = (fromLocation-toLocation).magnitude;
		// With diagonals the estimate is the magnitude of the difference; without them it is the
		// sum |dx|+|dy|. For example, d=(3,-4) gives a sum of 7.
		float path = Mathf.Abs(d.x) + Mathf.Abs(d.y);
		if ( moveDiagonal )
			return dist;
		return path;
	}
	
	public List<Vector2i> Expand( Vector2i state ) {
		List<Vector2i> actions = new List<Vector2i>();
		// Returns offsets rather than tiles. Neighbours outside x 0..50 or y -10..50, or colliding
		// in LevelManager, are dropped.
		for (int x = -1; x <= 1; x++) {
			for (int z = -1; z <= 1; z++) {
				//Don't sample self
				if ( x == 0 && z == 0 ) {
					continue;
				}
				
				// Identify and check each tile in all 8 directions for obstacles and map edges
				Vector2i tileWorldLocation = new Vector2i( x, z );
				Vector2i finalTilePosition = ApplyAction( state, tileWorldLocation );
				if ( finalTilePosition.x < 0 ) {
					continue;
				}
				
				if ( finalTilePosition.y < -10 ) {
					continue;
				}
				if ( finalTilePosition.x > 50 ) {
					continue;
				}
				if ( finalTilePosition.y > 50 ) {
					continue;
				}
				
				//Skip diagonals
				if (!moveDiagonal && x*z != 0) {
					continue;
				}
				
				bool bCollisionSoftAllowed = false;
				bool bCollisionHardAllowed = false;
				numTileChecks++;

                LevelObject eatenBy = null;
                bool bCollised = LevelManager.instance.CheckTileCollision( null, finalTilePosition.x, finalTilePosition.y, ref bCollisionSoftAllowed, ref bCollisionHardAllowed, ref eatenBy );
				
				// If there's a collision with a block then skip this tile
				if ( bCollised ) {
					continue;
				}
				actions.Add(tileWorldLocation);
			}
		}

		return actions;
	}

	public float ActualCost( Vector2i fromLocation, Vector2i toLocation ) {
		return (fromLocation-toLocation).magnitude;
	}
	
	public Vector2i ApplyAction(Vector2i state, Vector2i action)
	{
		// Both Expand and TestObstacles turn steps into tiles through this method.
		return state+action;
	}
}
