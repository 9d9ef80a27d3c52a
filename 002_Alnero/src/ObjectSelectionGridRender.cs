using UnityEngine;

public class ObjectSelectionGridRender : MonoBehaviour
{
		//--------------------
		// Member Data
		//--------------------

		public Material m_ItemOutlineMaterial = null;
		public Material m_SelectionGridMaterial = null;
		public Material m_PurchaseSpritesMaterial = null;
		public Material m_PurchaseSpritesCircle = null;
		public Shader m_UnlitUntexturedShader = null;
		public Camera m_RenderCamera = null;
		public Camera m_GUICamera = null;
		public float m_fZValue = 0.95f;
		public bool bUseMitre = true;
		

		//--------------------
		// Main Methods
		//--------------------

		// Use this for initialization
		void Start()
		{
		}
	
		// Update is called once per frame
		void Update()
		{
		}

		/// <summary>
		/// Mesh edge between vertexIndex[0] and vertexIndex[1]. Equal faceIndex values mean only
		/// one triangle uses the edge.
		/// </summary>
		public class Edge
		{
				public int[] vertexIndex = new int[2];
				public int[] faceIndex = new int[2];
		}

		//
		// Builds the edges of a triangle mesh and links each edge to the
		// (up to two) triangles that share it
		//
		public static Edge[] BuildEdges(int vertexCount, int[] triangleArray)
		{		
				// The first vertexCount slots hold the head edge for each lower vertex. Slot
				// vertexCount + e holds the next edge after edge e, and -1 ends a list.
				int[] edgeIndices = new int[vertexCount + triangleArray.Length];
				int edgeArrayIndex = vertexCount;

				int maxTriangles = triangleArray.Length / 3;

				//build lookup table for finding edges that match two vertices
				for (int i = 0; i < vertexCount; i++)
				{
						edgeIndices [i] = -1;
				}

				// we iterate through each triangle finding all edges attached to that triangle
				// and linking them together in a linked list

				Edge[] edges = new Edge[triangleArray.Length];
				int numEdges = 0;

				for (int triIndex = 0; triIndex < maxTriangles; triIndex++)
				{

						int vertA = triangleArray [(triIndex * 3) + 2]; //start with last vert

						for (int index = 0; index < 3; index++)
						{

								int vertB = triangleArray [(triIndex * 3) + index];

								// Only edges that run from the lower to the higher index are
								// stored in the first pass. An edge with vertA == vertB is never
								// stored.
								if (vertA < vertB)
								{
										//from minVert to  maxVert
										// we need this so that we can easily find matching edges
										// when we iterate second loop

										Edge edge = new Edge ();
										edge.vertexIndex [0] = vertA;
										edge.vertexIndex [1] = vertB;
										edge.faceIndex [0] = triIndex; // for now, only take 1 face
										edge.faceIndex [1] = triIndex; // for now, only take 1 face
										edges [numEdges] = edge;

										//build an edge singly linked list

										int edgeListStart = edgeIndices [vertA];
										if (edgeListStart == -1)
										{ // first time this vert has been linked to an edge
												edgeIndices [vertA] = numEdges;
										} 
										else
										{
												// that vert has already been linked to another edge:  follow 
												// the linked list to find the last element and link it
												while (true)
												{
														int nextIndex = edgeIndices [edgeArrayIndex + edgeListStart];
														if (nextIndex == -1)
														{
																edgeIndices [edgeArrayIndex + edgeListStart] = numEdges;
																break;
														} 
														else
														{
																edgeListStart = nextIndex;
														}
												}
										}
										//remember to null terminate the contiguous linkedlist
										edgeIndices [edgeArrayIndex + numEdges] = -1;
										numEdges++;
								}

								vertA = vertB; //move on to next vert in chain
						}
				}

				//now we have finished iterating all triangles and finding the first pass of all edges
				// we are going to iterate all triangles again and find all non-matching edges
				// we will hit each edge once more, in reverse direction

				for (int triIndex = 0; triIndex < maxTriangles; triIndex++)
				{

						int vertA = triangleArray [(triIndex * 3) + 2]; //start with last vert

						for (int index = 0; index < 3; index++)
						{

								int vertB = triangleArray [(triIndex * 3) + index];

								// The second pass sees each shared edge again from the
								// neighbouring triangle, in the opposite direction.
								if (vertA > vertB)
								{ //only doing the reverse edge, so reject any edges that are oriented in the correct direction

										bool bAlreadyFound = false;
										int bEdgeFound = edgeIndices [vertB];
										while (bEdgeFound != -1)
										{//iterate to find matching edge

												Edge edge = edges [bEdgeFound];

												// An edge that already has a second face is skipped,
												// so a third triangle on the same edge creates a new
												// edge.
												if (edge.vertexIndex [1] == vertA && edge.faceIndex [0] == edge.faceIndex [1])
												{ //we have found our matching edge from the last loop, and it's the second we have found for this tri
														edges [bEdgeFound].faceIndex [1] = triIndex; //we are setting the second face index, this edge will now not be double-ended
														bAlreadyFound = true;
														break;
												}
												bEdgeFound = edgeIndices [edgeArrayIndex + bEdgeFound];
										}

										// Edges that exist only in the high-to-low direction are
										// added here with one face and no list links.
										if (!bAlreadyFound)
										{
												//we did not find the vertex in the lookup table
												//build edge and link them

												Edge edge = new Edge ();
												edge.vertexIndex [0] = vertA;
												edge.vertexIndex [1] = vertB;
												edge.faceIndex [0] = triIndex; // for now, only take 1 face
												edge.faceIndex [1] = triIndex; // for now, only take 1 face
												edges [numEdges] = edge;
												//no point in linking these together - we have already finished linking and we will
												// not use them later as we do not need to iterate like in the first loop
												numEdges++;
										}

								}

								vertA = vertB; //move on to next vert in chain

						}

				}

				//crop array to size
				Edge[] edgesRet = new Edge[numEdges];

				for (int i = 0; i < numEdges; i++)
				{
						edgesRet [i] = edges [i];
				}

				return edgesRet;

		}

		// Gather all meshes below the object into one welded mesh and render its silhouette edges
		private void CreateMeshOutline(GameObject InObj)
		{
				int vertexCount = 0;
				int normalCount = 0;
				int triangleCount = 0;

				// The first pass sizes the combined arrays. The second pass fills them.
				foreach (MeshFilter meshFilter in InObj.GetComponentsInChildren(typeof(MeshFilter)))
				{
						vertexCount += meshFilter.mesh.vertices.Length;
						normalCount += meshFilter.mesh.normals.Length;
						triangleCount += meshFilter.mesh.triangles.Length;
				}

				Vector3[] vertices = new Vector3[vertexCount];
				Vector3[] normals = new Vector3[normalCount];
				int[] triangles = new int[triangleCount];
				Vector3[] faceNormals = new Vector3[triangles.Length / 3];

				vertexCount = 0;
				normalCount = 0;
				triangleCount = 0;

				foreach (MeshFilter meshFilter in InObj.GetComponentsInChildren(typeof(MeshFilter)))
				{
						Vector3[] meshVerts = meshFilter.mesh.vertices;
						Vector3[] meshNormals = meshFilter.mesh.normals;
						int[] meshTris = meshFilter.mesh.triangles;

						Utils.DebugLog("Found mesh '" + meshFilter.name + "'");
						Utils.DebugLog("Mesh verts: " + meshVerts.Length);
						Utils.DebugLog("Mesh normals: " + meshNormals.Length);
						Utils.DebugLog("Mesh tris: " + meshTris.Length);

						// Bring everything into world space
						for (int v = 0; v < meshVerts.Length; v++)
						{
								meshVerts[v] = meshFilter.transform.TransformPoint(meshVerts[v]);
						}

						for (int n = 0; n < meshNormals.Length; n++)
						{
								meshNormals[n] = meshFilter.transform.TransformDirection(meshNormals[n]);
						}

						for (int t = 0; t < meshTris.Length; t++)
						{
								// Shift the indices by the vertices already copied, so they point
								// into the combined array.
								meshTris[t] += vertexCount;
						}

						System.Array.Copy(meshVerts, 0, vertices, vertexCount, meshVerts.Length);
						System.Array.Copy(meshNormals, 0, normals, normalCount, meshNormals.Length);
						System.Array.Copy(meshTris, 0, triangles, triangleCount, meshTris.Length);

						vertexCount += meshVerts.Length;
						normalCount += meshNormals.Length;
						triangleCount += meshTris.Length;
				}

				for (int t = 0; t < triangles.Length; t += 3)
				{
						Vector3 p0 = vertices[triangles[t]];
						Vector3 p1 = vertices[triangles[t + 1]];
						Vector3 p2 = vertices[triangles[t + 2]];

						// Face normals come from positions before welding, and the winding decides
						// the sign.
						Vector3 faceNormal = Vector3.Cross(p1 - p0, p2 - p0);
						faceNormal.Normalize();
						faceNormals[t / 3] = faceNormal;

						// Weld vertices that share the same position
						for (int v = 0; v < vertices.Length; v++)
						{
								if ((p0 - vertices[v]).magnitude < 0.01f)
								{
										triangles[t] = v;
								}
								if ((p1 - vertices[v]).magnitude < 0.01f)
								{
										triangles[t + 1] = v;
								}
								if ((p2 - vertices[v]).magnitude < 0.01f)
								{
										triangles[t + 2] = v;
								}
						}
				}

				// Welding lets triangles from separate vertices share edges, so BuildEdges can
				// pair them.
				Edge[] meshEdges = BuildEdges(vertices.Length, triangles);
				Utils.DebugLog("Mesh edges: " + meshEdges.Length);

				m_ItemOutlineMaterial.SetPass(0);

				GL.Begin(GL.QUADS);

				int renderedEdges = 0;

				foreach (Edge edge in meshEdges)
				{
						// Edges with a single face are skipped
						if (edge.faceIndex[0] == edge.faceIndex[1])
						{
								continue;
						}

						Vector3 edgeStart = vertices[edge.vertexIndex[0]];
						Vector3 edgeEnd = vertices[edge.vertexIndex[1]];
						Vector3 normal0 = faceNormals[edge.faceIndex[0]];
						Vector3 normal1 = faceNormals[edge.faceIndex[1]];

						Vector3 camForward = Camera.main.transform.forward;

						float facing0 = Vector3.Dot(normal0, camForward);
						float facing1 = Vector3.Dot(normal1, camForward);

						float v0 = 0.0f;
						float u0 = 0.0f;
						float u1 = 1.0f;
						float v1 = 1.0f;

						// One face points towards the camera and the other away: silhouette edge
						if (facing0 * facing1 < 0.0f)
						{
								// Move the edge 0.71 along the view direction.
								edgeStart += camForward * 0.71f;
								edgeEnd += camForward * 0.71f;

								renderedEdges++;

								// Lengthen both ends by 0.005 so neighbouring quads overlap at the
								// joins.
								edgeStart += (edgeEnd - edgeStart).normalized * -0.005f;
								edgeEnd += (edgeEnd - edgeStart).normalized * 0.005f;

								Vector3 sideVec = Vector3.Cross(-camForward, (edgeEnd - edgeStart).normalized);
								sideVec.Normalize();

								// The width follows zoom. An orthographic size of 5 gives 0.25
								// world units.
								float lineWidth = Camera.main.orthographicSize / 20.0f;

								Vector3 topLeft = edgeStart + (sideVec * (lineWidth / 2.0f));
								Vector3 bottomLeft = edgeStart + (sideVec * (lineWidth / -2.0f));
								Vector3 topRight = edgeEnd + (sideVec * (lineWidth / 2.0f));
								Vector3 bottomRight = edgeEnd + (sideVec * (lineWidth / -2.0f));

								GL.TexCoord2(u0, v1);
								GL.Vertex3(topLeft.x, topLeft.y, topLeft.z);
								GL.TexCoord2(u1, v0);
								GL.Vertex3(bottomLeft.x, bottomLeft.y, bottomLeft.z);
								GL.TexCoord2(u0, v0);
								GL.Vertex3(bottomRight.x, bottomRight.y, bottomRight.z);
								GL.TexCoord2(u1, v1);
								GL.Vertex3(topRight.x, topRight.y, topRight.z);
						}
				}

				GL.End();

				Utils.DebugLog("Mesh rendered edges: " + renderedEdges);
		}

		// Loop through all the selectable objects and render their outlines
		private void OnPostRender()
		{
				int numObjects = LevelManager.instance.GetNumObjects();
				for (int i = 0; i < numObjects; ++i)
				{
						LevelObject renObj = LevelManager.instance.GetObject(i);
						// Only highlighted objects get an outline and a grid.
						if(renObj.GetHighlighted())
						{
								LevelObjectOutline outline = renObj.GetObjectOutline();

                                if (outline != null)
                                {
                                    RenderOutline(outline, renObj);
                                }
								
								GL.PushMatrix();
								m_SelectionGridMaterial.SetPass (0);
								// Begin and End run for every highlighted object, even when no
								// tile grid is drawn.
								GL.Begin (GL.QUADS);
								
								//Render a grid representation below the selected object to get a better feel for it's size
						
								if(renObj.GetSelectionType() == LevelObject.eObjectSelectionType.Full)
								{
										Vector3 vScreenPos = renObj.GetRenderPosition (false);
										vScreenPos = m_RenderCamera.WorldToScreenPoint (vScreenPos);

										Vector3 vWorldPos = m_GUICamera.ScreenToWorldPoint (new Vector2 (vScreenPos.x, vScreenPos.y));

										vWorldPos.y += 160;

										int matCount = renObj.GetNumMaterials ();

										float fTotalGridSpaceHeight = (matCount - 1) / 2 * 60;
										float fStartingPos = 0.0f - fTotalGridSpaceHeight;

										Vector2 vGridPos = renObj.GetGridPositionFloat();
										float gridSize = LevelManager.m_GridTileSize;
										vGridPos.x *= gridSize;
										vGridPos.y *= gridSize;

										int sizeX = 0, sizeY = 0;
										renObj.GetGridSize(ref sizeX, ref sizeY);

										int[] tileStatus = renObj.GetTileCollisionStatus();

										int tileArrayIndex = 0;

										// Tile status is read row by row, with y outer and x
										// inner, so it needs at least sizeX * sizeY entries.
										for (int y = 0; y < sizeY; ++y)
										{
												for (int x = 0; x < sizeX; ++x)
												{
														int selectable = tileStatus[tileArrayIndex];

														if (selectable == (int)LevelObject.SELECTABLETILE.SELECTABLE_INVALID)
														{
																// Render this tile as UNSELECTABLE (X)
																RenderGridLine(vGridPos + new Vector2(x * gridSize, y * gridSize),
																	vGridPos + new Vector2((x + 1) * gridSize, (y + 1) * gridSize),
																	3);
														}
														else if (selectable == (int)LevelObject.SELECTABLETILE.SELECTABLE_RAMP)
														{
																RenderGridLine(vGridPos + new Vector2(x * gridSize, y * gridSize),
																	vGridPos + new Vector2((x + 1) * gridSize, (y + 1) * gridSize),
																	2);
														}

														tileArrayIndex++;
												}
										}

										// Render grid on top
										for (int x = 0; x < sizeX + 1; ++x)
										{
						
												RenderGridLine(vGridPos + new Vector2(x * gridSize, -1 * gridSize),
												vGridPos + new Vector2(x * gridSize, (sizeY + 1) * gridSize),
												0);
								
										}

										for (int y = 0; y < sizeY + 1; ++y)
										{


												RenderGridLine(vGridPos + new Vector2(-1 * gridSize, y * gridSize),
												vGridPos + new Vector2((sizeX + 1) * gridSize, y * gridSize),
												1);



										}

								}




								GL.End ();
								GL.PopMatrix ();
						}
				}
		}

		// Render a single axis-aligned line in the Pixel buffer for the second ( object selection ) camera
		private void RenderGridLine( Vector2 RenPosStart, Vector2 RenPosEnd,
		                            int Axis )
		{
				//Axis: 0 = vertical, 1 = horizontal, 2 = valid tile, 3 = X tile

				float renderHeight = 0.001f;
				float yStart = 0.0f;
				float yEnd = 0.875f;
				
				float fScaleX = 1;
				float fScaleY = 1;			

				// Half the line width, on each side of the line.
				float maxHeight = 0.015f;
				// Grid y is drawn along negative world z. Everything lies on the plane y = 0.001.
				RenPosStart.y = -RenPosStart.y;
				RenPosEnd.y = -RenPosEnd.y;

				if( Axis == 0 )
			{//vertical
			
						GL.TexCoord2(yStart, fScaleY);
						GL.Vertex3(RenPosStart.x - maxHeight, renderHeight, RenPosStart.y);
						GL.TexCoord2(yStart, yEnd);
						GL.Vertex3(RenPosStart.x + maxHeight, renderHeight, RenPosStart.y);

						GL.TexCoord2(fScaleX, yEnd);
						GL.Vertex3(RenPosEnd.x + maxHeight, renderHeight, RenPosEnd.y);
						GL.TexCoord2(fScaleX, fScaleY);
						GL.Vertex3(RenPosEnd.x - maxHeight, renderHeight, RenPosEnd.y);
				}
				else if( Axis == 1 )
			{//horizontal
						GL.TexCoord2(yStart, fScaleY);
						GL.Vertex3(RenPosStart.x, renderHeight, RenPosStart.y - maxHeight);
						GL.TexCoord2(yStart, yEnd);
						GL.Vertex3(RenPosStart.x, renderHeight, RenPosStart.y + maxHeight);

						GL.TexCoord2(fScaleX, yEnd);
						GL.Vertex3(RenPosEnd.x, renderHeight, RenPosEnd.y + maxHeight);
						GL.TexCoord2(fScaleX, fScaleY);
						GL.Vertex3(RenPosEnd.x, renderHeight, RenPosEnd.y - maxHeight);
				}
				else if( Axis == 2 || Axis == 3 )
				{
						// Two variations on this rectangle

						if(Axis == 2)
						{
								// Use the Ramp variation
								yStart = 0.6f;
								yEnd = 0.0f;
								fScaleX = 0.9f;
								fScaleY = 0.1f;
						}
						else
						{
								// Use the Unselectable variation
								yStart = 0.1f;
								yEnd = 0.0f;
								fScaleX = 0.3f;
								fScaleY = 0.1f;
								
						}

						GL.TexCoord2(yStart, fScaleY);
						GL.Vertex3(RenPosStart.x, renderHeight, RenPosStart.y);
						GL.TexCoord2(yStart, yEnd);
						GL.Vertex3(RenPosEnd.x, renderHeight, RenPosStart.y);

						GL.TexCoord2(fScaleX, yEnd);
						GL.Vertex3(RenPosEnd.x, renderHeight, RenPosEnd.y);
						GL.TexCoord2(fScaleX, fScaleY);
						GL.Vertex3(RenPosStart.x, renderHeight, RenPosEnd.y);
				}


		}

        /// <summary>
        /// Draws the screen-space outline of one object, using only the edge group that matches the
        /// camera yaw and the object rotation.
        /// </summary>
        private void RenderOutline(LevelObjectOutline Outline, LevelObject RenObj)
        {
            GL.PushMatrix();

            m_ItemOutlineMaterial.SetPass(0);

            GL.LoadPixelMatrix();

            GL.Begin(GL.QUADS);
								
		    int shouldBeHidden = RenObj.GetRotation () / 90;
									// Yaw is turned into 90° segments offset by 22.5°. For a yaw
									// of 100: 122.5 / 90 = 1.361, so the segment is 1 and angleAdd
									// is 0.611.
									float angle = (((this.transform.eulerAngles.y + 22.5f) % 360f)/ 90f);
									int segmentHalf = (int)angle;
									// angleAdd always lies in [0.25, 1.25).
									float angleAdd = angle - segmentHalf + 0.25f;
								
									segmentHalf = 3 - segmentHalf;
								
									shouldBeHidden += segmentHalf;
								
									// Adding the quarter-turn rotation to the inverted segment can
									// pass 3. The mask wraps it back into 0..3.
									shouldBeHidden &= 3;
								
            // Group k covers the lists from m_EdgeCounts[k] up to m_EdgeCounts[k + 1]. The last
            // group runs to the end of the list.
            int hiddenStart = Outline.m_EdgeCounts[shouldBeHidden];
            int hiddenEnd = Outline.m_EdgeLists.Count;

            if (shouldBeHidden < 3)
            {
                hiddenEnd = Outline.m_EdgeCounts[shouldBeHidden + 1];
            }

            // The ramps rise 60 per unit and are clamped. Because angleAdd is at least 0.25, only
            // the band around 1.0 gives any alpha.
            float fDrawAlpha = 0.0f;
            if (angleAdd < 0.025f)
            {
                fDrawAlpha = angleAdd * 60;
            }
            if (angleAdd > 1.0f)
            {
                if (angleAdd < 1.025f)
                {
                    fDrawAlpha = (0.025f - (angleAdd - 1.0f)) * 60;
                }
            }
            else if (angleAdd > 0.975f)
            {
                fDrawAlpha = (angleAdd - 0.975f) * 60;
            }

            if (fDrawAlpha > 1.0f)
            {
                fDrawAlpha = 1.0f;
            }

            if (fDrawAlpha < 0.0f)
            {
                fDrawAlpha = 0.0f;
            }

            // Alpha passes 0.5 only when angleAdd is within about 0.0167 of 1.0. That means a yaw
            // within about 1.5° of 45° + k·90°. Otherwise nothing is drawn.
            if (fDrawAlpha <= 0.5f)
            {
                hiddenStart = hiddenEnd;
            }

            Color outlineColor = new Color(1, 1, 1, fDrawAlpha);

            for (int i = hiddenStart; i < hiddenEnd; i++)
            {
                OutlineEdgeList Edge = Outline.m_EdgeLists[i];
                int listLength = Edge.m_Points.Count;
                float v0, v1, u0, u1;
                v0 = 0.0f;
                u0 = 0.0f;
                v1 = 1.0f;
                u1 = 1.0f;

                Vector3 objpos = RenObj.GetRenderPosition (true);
                objpos = m_RenderCamera.WorldToScreenPoint(objpos);
                float scale = RenObj.GetRenderScale();
                // This converts outline units to pixels, so the outline grows as the orthographic
                // size shrinks.
                scale = scale * 2 / Camera.main.orthographicSize * (0.623f * Screen.height);

                Vector3 oldVertPos = new Vector3();
                Vector3 oldVertExtra = new Vector3();
                float angleToLast = 0.0f;
                Vector3 firstVertPos = new Vector3();
                Vector3 firstVertExtra = new Vector3();

                for (int j = 0; j < listLength-1; j++)
                {
                    Vector2 currentPoint = Edge.m_Points[j];
                    Vector2 nextPoint = Edge.m_Points[j+1];
                    // The modulo wraps to the first point at the end of the list.
                    Vector2 nextnextPoint = Edge.m_Points[(j + 2) % listLength];
                    currentPoint *= scale;
                    nextPoint *= scale;
                    nextnextPoint *= scale;
                    currentPoint.x += objpos.x;
                    nextPoint.x += objpos.x;
                    nextnextPoint.x += objpos.x;
                    currentPoint.y += objpos.y;
                    nextPoint.y += objpos.y;
                    nextnextPoint.y += objpos.y;

                    Vector2 perpVec = new Vector2(nextPoint.x - currentPoint.x, nextPoint.y - currentPoint.y);
                    Vector2 normVec = new Vector2(-perpVec.y, perpVec.x);
                    normVec.Normalize();

                    // The line width in pixels is clamped so it stays between 4 and about 6.7.
                    float scale2 = (2.0f / Mathf.Clamp(Camera.main.orthographicSize, 1.5f, 2.5f)) * 5.0f;

                    Vector3 topLeft = currentPoint + (normVec * (scale2 / 2.0f));
                    Vector3 bottomLeft = currentPoint + (normVec * (scale2 / -2.0f));
                    Vector3 topRight = nextPoint + (normVec * (scale2 / 2.0f));
                    Vector3 bottomRight = nextPoint + (normVec * (scale2 / -2.0f));

                    bottomLeft.z = topLeft.z = bottomRight.z = topRight.z = m_fZValue;

                    {
                        // When the previous turn was gentle (dot > 0.75, about 41°), the quad
                        // starts at the previous quad's end corners so the two join without a gap.
                        if (j > 0 && angleToLast > 0.75f)
                        {
                            topLeft = oldVertExtra;
                            bottomLeft = oldVertPos;
                        }
                        oldVertExtra = topRight;
                        oldVertPos = bottomRight;

                        if (j == 0)
                        {
                            firstVertPos = bottomLeft;
                            firstVertExtra = topLeft;
                        }
                        if (j == listLength - 1)
                        {
                            topRight = firstVertExtra;
                            bottomRight = firstVertPos;
                        }

                        Vector3 lastPerpAngleVec = (nextnextPoint - nextPoint).normalized;
                        Vector3 nextPerpAngleVec = (nextPoint - currentPoint).normalized;
                        // The dot product of this segment with the next one decides the join on
                        // the next iteration.
                        angleToLast = Vector3.Dot(lastPerpAngleVec, nextPerpAngleVec);

                        GL.Color(outlineColor);
                        GL.TexCoord2(u0, v1);
                        GL.Vertex3(bottomLeft.x, bottomLeft.y, bottomLeft.z);
                        GL.Color(outlineColor);
                        GL.TexCoord2(u1, v0);
                        GL.Vertex3(topLeft.x, topLeft.y, topLeft.z);
                        GL.Color(outlineColor);
                        GL.TexCoord2(u0, v0);
                        GL.Vertex3(topRight.x, topRight.y, topRight.z);
                        GL.Color(outlineColor);
                        GL.TexCoord2(u1, v1);
                        GL.Vertex3(bottomRight.x, bottomRight.y, bottomRight.z);
                    }    
                }
                    
            }

            GL.End();
            GL.PopMatrix();
        }

	    // Render a circular timer HUD element around an object
	    // Takes in the object to be rendered around, a percentage from 0 to 1 indicating the portion of the circle to fill,
	    // an amount of time in seconds elapsed, and an amount of time in seconds remaining. This allows for a small
	    // pulse of the circle in the beginning and scaling down at the end
	    private void RenderTimer(LevelObject RenObj, float fPercentage, float fTimeElapsed, float fTimeRemaining)
	    {
		    // Read in the render point above the object
            Vector3 objpos = RenObj.GetRenderPosition(true);
            objpos = m_RenderCamera.WorldToScreenPoint(objpos);
            objpos.z = m_fZValue;

            // At an orthographic size of 2 and a screen height of 1000, this gives 150 pixels.
            float scale = 2.0f / Camera.main.orthographicSize * (0.2f * Screen.height) * 0.75f;

			// We shift higher ( up the screen ) on taller objects
			objpos.y += scale * RenObj.GetHeight() * 0.125f;

		    if( fTimeElapsed < 0.25f )
		    {
				// Do a sin wave on the circle radius if we're newly created
				float fNewCreateScale = Mathf.Sin(fTimeElapsed * 3.1415f * 4.0f);
				fNewCreateScale *= 0.1f;

				scale *= 1.0f + fNewCreateScale;
		    }
		    else if( fTimeRemaining < 0.125f )
		    {
				// Scale down at the end
				scale *= fTimeRemaining * 8.0f;
		    }

		    float fScaleHalf = 0.44f * scale;


		    // Clip away anything off-screen
            if (objpos.x < -fScaleHalf)
            {
                return;
            }

            if (objpos.x > Screen.width + fScaleHalf)
            {
                return;
            }

            if (objpos.y < -fScaleHalf)
            {
                return;
            }

            if (objpos.y > Screen.height + fScaleHalf)
            {
                return;
            }

            GL.PushMatrix();

            m_PurchaseSpritesCircle.SetPass (0);

            GL.LoadPixelMatrix();

            GL.Begin(GL.TRIANGLE_STRIP);

		    // The circle is drawn as a strip alternating between the centre and the rim
		    Vector3 pos1 = objpos;
		    Vector3 pos2 = objpos;

		    // Angles run clockwise from straight up, because sin gives x and cos gives y.
		    pos2.x += Mathf.Sin(0.0f) * fScaleHalf;
		    pos2.y += Mathf.Cos(0.0f) * fScaleHalf;

		    GL.Vertex3(pos1.x, pos1.y, pos1.z);
		    GL.Vertex3(pos2.x, pos2.y, pos2.z);

		    float fCurAngle = 0.0f;

		    bool bReachedEnd = false;
		    bool bDonut = false;

		    // The filled part uses the bright colour. It switches to the dark colour after the
		    // target angle.
		    Color pieColor = new Color( 0.2578125f, 0.7265625f, 0.93359375f, 1.0f );

		    // Calculate the "end angle" for the circle timer
		    float fTargetAngle = 360.0f * fPercentage;

		    do
		    {
			    float radians = fCurAngle;
			    radians *= Mathf.Deg2Rad;
			    pos2 = objpos;

			    pos2.x += Mathf.Sin(radians) * fScaleHalf;
			    pos2.y += Mathf.Cos(radians) * fScaleHalf;
    				
			    GL.Color(pieColor);
			    GL.Vertex3(pos1.x, pos1.y, pos1.z);
			    GL.Color(pieColor);
			    GL.Vertex3(pos2.x, pos2.y, pos2.z);


			    // When the next 20° step would pass the target, an exact vertex is emitted at the
			    // target so the fill ends precisely there.
			    if( fCurAngle + 20 > fTargetAngle && bDonut == false )
			    {
					
				    // Finish the filled part at the end angle and draw the rest darker
				    bDonut = true;
				    fCurAngle = fTargetAngle;

				    radians = fCurAngle;
				    radians *= Mathf.Deg2Rad;
				    pos2 = objpos;

				    pos2.x += Mathf.Sin(radians) * fScaleHalf;
				    pos2.y += Mathf.Cos(radians) * fScaleHalf;

				    GL.Color(pieColor);
				    GL.Vertex3(pos1.x, pos1.y, pos1.z);
				    GL.Color(pieColor);
				    GL.Vertex3(pos2.x, pos2.y, pos2.z);	
					
		    		
				    pieColor = new Color(0.0625f, 0.25390625f, 0.3515625f, 1.0f);

				    // A 3° step into the dark colour is taken from the target angle. Near 0° or
				    // 360° the strip is restarted instead, so no dark sliver is drawn.
				    if(fCurAngle > 1 && fCurAngle < 356)
				    {

						    fCurAngle += 3;
						    radians = fCurAngle;
						    radians *= Mathf.Deg2Rad;
						    pos2 = objpos;

						    pos2.x += Mathf.Sin(radians) * fScaleHalf;
						    pos2.y += Mathf.Cos(radians) * fScaleHalf;

						    GL.Color(pieColor);
						    GL.Vertex3(pos1.x, pos1.y, pos1.z);
						    GL.Color(pieColor);
						    GL.Vertex3(pos2.x, pos2.y, pos2.z);
				    }
				    else
				    {
						    GL.End();
						    GL.Begin(GL.TRIANGLE_STRIP);	
					    }
			
				    
			    }
			    else
			    {
					fCurAngle += 20;
			    }

			    if(bReachedEnd) break;

			    // Clamp the last step to 360, emit that vertex, and stop on the next pass.
			    if(fCurAngle > 360)
			    {
				    fCurAngle = 360.0f;
				    bReachedEnd = true;
			    }


		    }while(fCurAngle <= 360);


		    GL.End ();

		    // Now render the sprite overtop it

		    float fCounterScale = 0.5f * scale;

		    m_PurchaseSpritesMaterial.SetPass(0);

		    GL.Begin(GL.QUADS);

		    GL.Color(new Color(1,1,1,1));

		    GL.TexCoord2( 0, 1 );
			    // The sprite quad is half the circle radius around the same centre.
			    GL.Vertex3( objpos.x - fCounterScale, objpos.y + fCounterScale, m_fZValue );
		    GL.TexCoord2( 1, 1 );
			    GL.Vertex3( objpos.x + fCounterScale, objpos.y + fCounterScale, m_fZValue );
		    GL.TexCoord2( 1, 0 );
			    GL.Vertex3( objpos.x + fCounterScale, objpos.y - fCounterScale, m_fZValue );
		    GL.TexCoord2( 0, 0 );
			    GL.Vertex3( objpos.x - fCounterScale, objpos.y - fCounterScale, m_fZValue );

		    GL.End ();

            GL.PopMatrix();
	    }

}
