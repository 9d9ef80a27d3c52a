/*
 * Awake reads a binary "outlines" resource and hands each parsed outline to every item template
 * with the same item ID. The other methods turn an image into outlines. Canny or Sobel edge
 * detection marks edges as black pixels on white in a 1024x1024 texture. FindEdgePixels then
 * samples the dark pixels about 6 pixels apart, and FindLines chains those samples into point
 * lists. FindNearestPixel picks each next point, and SimplifyEdgeList thins out near-straight
 * runs. SetObjectMaterial is separate and stands alone: it swaps every material slot under an
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LevelObjectTypes : MonoBehaviour
{
	public LevelObjectCutScenePrefab[]	m_CutScenePrefabs;
	public Material				m_WhiteMaterial;
	public Material				m_BlackMaterial;
		
	public GameObject		m_pfbBG;
	
	/// <summary>
	/// The resource is laid out as an int32 outline count, then for each outline an int32 item ID,
	/// four int32 edge counts and an int32 list count. Each list is an int32 point count followed
	/// by that many float x/y pairs. If the resource is missing or has zero length, the method logs
	/// a message and returns, so no template gets an outline.
	/// </summary>
	void Awake () 
	{
		TextAsset txt = (TextAsset)Resources.Load("outlines", typeof(TextAsset));
		if (txt == null)
		{
			Utils.DebugLog("Loading outlines failed because file was invalid");
			return;
		}
		
		Stream inputStream;
		BinaryReader reader;
		
		inputStream = new MemoryStream(txt.bytes);
		
		reader = new BinaryReader(inputStream);
		
		if (inputStream.Length == 0)
		{
			Utils.DebugLog("Loading outlines failed because file was 0 bytes!");
			reader.Close();
			inputStream.Close();
			return;
		}
		
		int size = reader.ReadInt32();
		
		// The template list is fetched once before the loop, and each outline scans all of it, so
		// the cost is outlines times templates.
		List<ItemTemplate> OutlinedObjects = ItemTemplateManager.getOutlinedObjects();
		
		for (int i = 0; i < size; ++i)
		{

			LevelObjectOutline outline = new LevelObjectOutline();
			OutlineEdgeList edgelist;
			
			outline.m_ItemID = reader.ReadInt32();

			// Slots 0 to 3 are written by index, so the new outline's m_EdgeCounts must already
			// hold four entries.
			outline.m_EdgeCounts[0] = reader.ReadInt32();
			outline.m_EdgeCounts[1] = reader.ReadInt32();
			outline.m_EdgeCounts[2] = reader.ReadInt32();
			outline.m_EdgeCounts[3] = reader.ReadInt32();
			
			int listsize = reader.ReadInt32();
			
			for (int j = 0; j < listsize; j++)
			{
				edgelist   = new OutlineEdgeList();
				int size2  = reader.ReadInt32();
				
				for (int b = 0; b < size2; b++)
				{
					float xx = (float)reader.ReadSingle();
					float yy = (float)reader.ReadSingle();
					
					edgelist.m_Points.Add(new Vector2(xx,yy));
				}
				
				outline.m_EdgeLists.Add(edgelist);
			}
			
			// There is no break, so every template sharing the ID gets the same outline instance,
			// and an outline with no match is simply dropped.
			for (int i2 = 0; i2 < OutlinedObjects.Count; ++i2)
			{
				ItemTemplate t = OutlinedObjects[i2];
				
				if (t.ItemID == outline.m_ItemID)
					t.Outline = outline;
			}
		}
		
		reader.Close();
		inputStream.Close();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	/// <summary>
	/// Builds chains by always stepping to the nearest unused sample. A used entry is overwritten
	/// with (0,0), so "magnitude &gt; 0" means "still free"; this works because FindEdgePixels
	/// never emits a point at the origin. The input list is consumed in place.
	/// </summary>
	void FindLines(List<Vector2> EdgePixelList, List<OutlineEdgeList> CurOutline)
	{
		for (int i = 0; i < EdgePixelList.Count; ++i)
		{
			if (EdgePixelList[i].magnitude > 0)
			{
				OutlineEdgeList CurList = new OutlineEdgeList();
				
				Vector2 CurPixel = new Vector2(EdgePixelList[i].x, EdgePixelList[i].y);
			
				CurList.m_Points.Add(CurPixel);
				EdgePixelList[i] = new Vector2(0,0);
				
				bool EdgeFinished = false;
				
				while (!EdgeFinished)
				{
					int ClosestPixel = FindNearestPixel(CurPixel, EdgePixelList);
					if (ClosestPixel == -1)
					{
						Utils.DebugLog("Created edge with " + CurList.m_Points.Count + " points");
						//link back to start
						if (CurList.m_Points.Count >= 2)
						{
							// Both ends are still in pixel units here, so a chain whose ends are
							// within 20 pixels is closed by repeating its first point.
							if ((CurList.m_Points[0] - CurList.m_Points[CurList.m_Points.Count - 1]).magnitude < 20)
							{
								CurList.m_Points.Add(new Vector2(CurList.m_Points[0].x, CurList.m_Points[0].y));
							}
						}
						
						// convert all points to normalized space. we have to take into account that the pixels are where the time was output from the drawing library and thye are all in
						//		(1,1) space. There is a 1 pixel border around the edge that we have to take into account. The origion pixel should be the "center" of the 1024x1024 square.
						//		so we normalize into the range -512,512 then we divide by 512 to into the range -1,1
						for (int j = 0; j < CurList.m_Points.Count; ++j)
						{
							// Example: pixel (511.5, 511.5) becomes (0, 0.35), and pixel (1023, 0)
							// becomes about (0.999, -0.649).
							Vector2 cur = CurList.m_Points[j];
							cur.x -= 511.5f;
							cur.y -= 511.5f;
							cur /= 512;
							cur.y += 0.35f;
							CurList.m_Points[j] = cur;
						}
						
						// This count includes any closing point; shorter chains are thrown away,
						// and simplification runs on the normalized coordinates.
						if (CurList.m_Points.Count >= 4)
						{
							// remove redundant pixels
							SimplifyEdgeList(CurList.m_Points);
							CurOutline.Add(CurList);
						}
							
						EdgeFinished = true;
					}
					else
					{
						CurPixel = new Vector2(EdgePixelList[ClosestPixel].x, EdgePixelList[ClosestPixel].y);
						CurList.m_Points.Add(CurPixel);
						EdgePixelList[ClosestPixel] = new Vector2(0,0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes the middle point of any three consecutive points whose two unit directions have a
	/// dot product above 0.992, about 7 degrees of turn. After a removal, i steps back so the same
	/// start point is tested against its new neighbour. Example: (0,0),(1,0),(2,0),(2,1) loses
	/// (1,0) and logs "Reduced to 1", because Size is Count minus 2.
	/// </summary>
	void SimplifyEdgeList(List<Vector2> EdgePixelList)
	{
		int Size = EdgePixelList.Count - 2;
		
		for (int i = 0; i < Size; ++i)
		{
			Vector2 Point1 = EdgePixelList[i];
			Vector2 Point2 = EdgePixelList[i+1];
			Vector2 Point3 = EdgePixelList[i+2];
		
			Vector2 Diff1 = Point2 - Point1;
			Vector2 Diff2 = Point3 - Point2;
			
			Diff1.Normalize();
			Diff2.Normalize();
			
			float Dot = Vector2.Dot(Diff1, Diff2);
			
			if (Dot > 0.992f)
			{
				EdgePixelList.RemoveAt(i+1);
				Size--;
				i--;
			}
		}
		
		Utils.DebugLog("Reduced to " + Size + " pixels");
	}
	
	/// <summary>
	/// Strict "&lt;" keeps the earliest index on ties. It returns -1 when no free entry is left or
	/// when the nearest one is more than 24 units away.
	/// </summary>
	int FindNearestPixel(Vector2 CurPixel, List<Vector2> EdgePixelList)
	{
		int ClosestIndex = -1;
		float ClosestDistance = 100000;

		for (int i = 0; i < EdgePixelList.Count; ++i)
		{
			if (EdgePixelList[i].magnitude > 0)
			{
				if ((CurPixel - EdgePixelList[i]).magnitude < ClosestDistance)
				{
					ClosestIndex = i;
					ClosestDistance = (CurPixel - EdgePixelList[i]).magnitude;
				}
			}
		}
		
		//return if we couldnt find anything
		if (ClosestDistance > 24)
			return -1;
 
		return ClosestIndex;
	}
	
	/// <summary>
	/// "Dark" means a red value below 0.1. The first pass only takes dark pixels whose four side
	/// neighbours are dark too. The second pass takes any dark pixel. Both passes reject a point
	/// within 6 pixels of one already kept. Skipping the outer row and column keeps the neighbour
	/// reads in range and keeps (0,0) out of the list.
	/// </summary>
	List<Vector2> FindEdgePixels(Texture2D InputTex, int Width, int Height)
	{
		List<Vector2> EdgePixelList = new List<Vector2>();
		Color[] OrigColors = InputTex.GetPixels(0,0,Width, Height);
		
		// find the first column of edge pixels, checking for a spacing so we can tell when this is the first column of a set of edge pixels
		for (int i = 1; i < Width - 1; ++i)
		{
			for (int j = 1; j < Height - 1; ++j)
			{
				// GetPixels returns rows bottom to top, so pixel (i, j) is at i + j*Width.
				if (OrigColors[i+(j*Width)].r < 0.1f)
				{
					bool founedge = false;
					if (OrigColors[i+((j-1)*Width)].r < 0.1f &&
						OrigColors[i-1+(j*Width)].r < 0.1f &&
						OrigColors[i+1+(j*Width)].r < 0.1f &&
						OrigColors[i+((j+1)*Width)].r < 0.1f)
						founedge = true;
					
					if (founedge)
					{
						Vector2 point = new Vector2(i, j);
						bool founddupe = false;
						foreach (var pixel in EdgePixelList)
						{
							if ((pixel - point).magnitude < 6)
							{
								founddupe = true;
								break;
							}
						}
						
						if (!founddupe)
						{
							EdgePixelList.Add(point);
						}
					}
				}
			}
		}
		
		// find the remaining columns
		for (int i = 1; i < Width - 1; ++i)
		{
			for (int j = 1; j < Height - 1; ++j)
			{
				if (OrigColors[i+(j*Width)].r < 0.1f)
				{
					Vector2 point = new Vector2(i, j);
					bool founddupe = false;
					foreach (var pixel in EdgePixelList)
					{
						if ((pixel - point).magnitude < 6)
						{
							founddupe = true;
							break;
						}
					}
					
					if (!founddupe)
					{
						EdgePixelList.Add(point);
					}
				}
			}
		}
		return EdgePixelList;
	}

	void SetObjectMaterial(GameObject Obj, Material Mat)
	{
		// GetComponentsInChildren includes Obj itself.
		Renderer[] ChildObjs = Obj.GetComponentsInChildren<Renderer>();
		
		foreach (var Tube in ChildObjs)
		{
			// The materials getter returns an array copy, so the edited array has to be assigned
			// back.
			Material[] Materials = Tube.materials;
			
			for (int i = 0; i < Materials.Length; ++i)
			{
				Materials[i] = Mat;
			}
			
			Tube.materials = Materials;
		}
	}

	#region Edge Detection Code
	
	/// <summary>
	/// Size is fixed at 1024x1024 whatever the texture is. The steps are a 5x5 blur, Sobel
	/// gradients, quantized direction, non-maximum suppression and a single threshold. Results are
	/// written into InputTex, and a 2-pixel border is left untouched.
	/// </summary>
	void CannyEdgeDetection(Texture2D InputTex)
	{
		int OrigWidth  = 1024;
		int OrigHeight = 1024;
		Color[] BlurLaden = new Color[OrigWidth*OrigHeight];
		int[,] OrigArray  = new int[OrigWidth,OrigHeight];
		
		// convert texture data to somthing we can use
		for (int i = 0; i < OrigWidth; ++i)
		{
			for (int j = 0; j < OrigHeight; ++j)
			{
				OrigArray[i,j] = (int)(InputTex.GetPixel(i,j).r * 255);
			}
		}
		
		// Blur the image -- part of step 1
		for (int i = 2; i < OrigWidth - 2; ++i)
		{
			for (int j = 2; j < OrigHeight - 2; ++j)
			{
				// The rows of weights sum to 17, 66, 107, 66 and 17, which is 273, so a flat
				// region keeps its value. Pixels outside this loop stay at Color's default, so
				// BlurArray reads 0 there.
				int NewColor = 
				(
					OrigArray[i-2,j-2] *  1 + OrigArray[i-1,j-2] *  4 + OrigArray[i,j-2] *  7 + OrigArray[i+1,j-2] *  4 + OrigArray[i+2,j-2] *  1 +
					OrigArray[i-2,j-1] *  4 + OrigArray[i-1,j-1] * 16 + OrigArray[i,j-1] * 26 + OrigArray[i+1,j-1] * 16 + OrigArray[i+2,j-1] *  4 +
					OrigArray[i-2,j  ] *  7 + OrigArray[i-1,j  ] * 26 + OrigArray[i,j  ] * 41 + OrigArray[i+1,j  ] * 26 + OrigArray[i+2,j  ] *  7 +
					OrigArray[i-2,j+1] *  4 + OrigArray[i-1,j+1] * 16 + OrigArray[i,j+1] * 26 + OrigArray[i+1,j+1] * 16 + OrigArray[i+2,j+1] *  4 +
					OrigArray[i-2,j+2] *  1 + OrigArray[i-1,j+2] *  4 + OrigArray[i,j+2] *  7 + OrigArray[i+1,j+2] *  4 + OrigArray[i+2,j+2] *  1
					) / 273;
					
					BlurLaden[i + j * OrigWidth] = new Color(NewColor / 255.0f, NewColor / 255.0f, NewColor / 255.0f, 1);
			}
		}
		
		// convert texture data to something we can use
		int[,] BlurArray = new int[OrigWidth,OrigHeight];
		for (int i = 0; i < OrigWidth; ++i)
		{
			for (int j = 0; j < OrigHeight; ++j)
			{
				BlurArray[i,j] = (int)(BlurLaden[i + j * OrigWidth].r * 255);
			}
		}

		// find the intensity gradiant magnitude -- part of edge enhancement
		int[,] Gx = new int[,]
		{
			{ -1, 0, 1},
			{ -2, 0, 2},
			{ -1, 0, 1}
		};
		int[,] Gy = new int[,]
		{
			{  1,  2,  1},
			{  0,  0,  0},
		  	{ -1, -2, -1}
		};

		int Horiz = 0;
		int Vert  = 0;

		int[,] RawGrad = new int[OrigWidth,OrigHeight];
		int Grad;
		int[,] GradAngle = new int[OrigWidth,OrigHeight];
		int Theta;

		for (int i = 1; i < OrigWidth-1; ++i)
		{
			for (int j = 1; j <OrigHeight-1; ++j)
			{
				Horiz = 0;
				Vert = 0;
				
				int p = 0;
				for (int x = -1; x < 2; x++) {
					for (int y = -1; y < 2; y++) {
						// Gx is indexed by the i offset across its columns, so Horiz measures
						// change along i and Vert measures change along j.
						p= BlurArray[ i + y, j + x];
 
						Horiz += Gx[x+1,y+1] * p;
        				Vert += Gy [x+1,y+1] * p;						
					}
				}
				
			Grad = (int)Math.Sqrt((Horiz * Horiz) + (Vert * Vert));
				RawGrad[i,j] = Grad;
				// Theta is degrees truncated to an int. Example: Theta of 30 becomes 45 and stores
				// 1, and Horiz 0 with Vert positive gives 90, which stores 2. A Theta in none of
				// the ranges, such as 0, leaves GradAngle at its default 0.
				Theta = (int)(Math.Atan((double)Vert / (double)Horiz) * (180 / Math.PI));
				
				// quantize angle
				if ( (Theta > 0 && Theta < 22.5) || (Theta > 157.5 && Theta < 180) )
					Theta = 0;
				else if ( Theta > 22.5 && Theta < 67.5 )
					Theta = 45;
				else if ( Theta > 67.5 && Theta < 112.5 )
					Theta = 90;
				else if ( Theta > 112.5 && Theta < 157.5 )
					Theta = 135;
				
				if (Theta == 0)
					GradAngle[i,j] = 0;
				else if (Theta == 45)
					GradAngle[i,j] = 1;
				else if (Theta == 90)
					GradAngle[i,j] = 2;
				else if (Theta == 135)
					GradAngle[i,j] = 3;
			}
		}
		
		// Non-Maximal Supression -- part of edge enhancement
		int[,] NonMax = new int[OrigWidth,OrigHeight];
		// A pixel keeps its magnitude only if it is strictly greater than both neighbours along
		// its quantized direction, so equal plateaus are zeroed.
		for (int i = 2; i < OrigWidth-2; ++i)
		{
			for (int j = 2; j <OrigHeight-2; ++j)
			{
				if( GradAngle[i,j] == 0 )
				{
					if( RawGrad[i-1,j] < RawGrad[i,j] && RawGrad[i+1,j] < RawGrad[i,j])
					{
					    NonMax[i,j] = RawGrad[i,j];
					}
					else
					{
					    NonMax[i,j] = 0;
					}
				}
				
				if( GradAngle[i,j] == 1 )
				{
					if( RawGrad[i-1,j+1] < RawGrad[i,j] && RawGrad[i+1,j-1] < RawGrad[i,j])
					{
					    NonMax[i,j] = RawGrad[i,j];
					}
					else
					{
					    NonMax[i,j] = 0;
					}
				}
				
				if( GradAngle[i,j] == 2 )
				{
					if( RawGrad[i,j-1] < RawGrad[i,j] && RawGrad[i,j+1] < RawGrad[i,j])
					{
					    NonMax[i,j] = RawGrad[i,j];
					}
					else
					{
					    NonMax[i,j] = 0;
					}
				}
				
				if( GradAngle[i,j] == 3 )
				{
					if( RawGrad[i-1,j-1] < RawGrad[i,j] && RawGrad[i+1,j+1] < RawGrad[i,j])
					{
					    NonMax[i,j] = RawGrad[i,j];
					}
					else
					{
					    NonMax[i,j] = 0;
					}
				}
			}
		}
		
		// Hysteresis Threshold -- part of edge enhancement
		int HysThreshHigh = 150;
		int[,] Thresholded = new int[OrigWidth,OrigHeight];
		for (int i = 2; i < OrigWidth-2; ++i)
		{
			for (int j = 2; j <OrigHeight-2; ++j)
			{
				// Only the high threshold is applied; a suppressed magnitude above 150 becomes
				// black and everything else white. This matches FindEdgePixels' dark test.
				if (NonMax[i,j] > HysThreshHigh)
					Thresholded[i,j] = 1;
				else
					Thresholded[i,j] = 0;
				
				if (Thresholded[i,j] == 1)
					InputTex.SetPixel(i,j, new Color(0,0,0,1) );
				else
					InputTex.SetPixel(i,j, new Color(1,1,1,1) );
			}
		}
	}
	
	/// <summary>
	/// Runs the same kernels on the raw red channel with no blur. A 1-pixel border keeps its
	/// original colors.
	/// </summary>
	void SobelEdgeDetection(Texture2D InputTex)
	{
		int OrigWidth  = 1024;
		int OrigHeight = 1024;
			
		// convolution matrices
		int[,] Gx = new int[,]
		{
			{ -1, 0, 1},
			{ -2, 0, 2},
			{ -1, 0, 1}
		};
		int[,] Gy = new int[,]
		{
			{  1,  2,  1},
			{  0,  0,  0},
		  	{ -1, -2, -1}
		};
		
		// convert texture data to somthing we can use
		int[,] OrigArray  = new int[OrigWidth,OrigHeight];
		Color[] OrigColors = InputTex.GetPixels(0,0,OrigWidth, OrigHeight);
		// Squared magnitude is compared so no square root is needed; this equals a gradient
		// magnitude above 128. Example: a 0-to-255 step along i gives Horiz 4*255 = 1020, whose
		// square is far above 16384, so the pixel turns black.
		int Threshold  = 128 * 128;
		
		for (int i = 0; i < OrigWidth; ++i)
		{
			for (int j = 0; j < OrigHeight; ++j)
			{
				OrigArray[i,j] = (int)(OrigColors[i + j * OrigWidth].r * 255);
			}
		}
		
		int Horiz = 0;
		int Vert  = 0;
		
		// convolve intensity data and find gradiant magnitude
		for (int i = 1; i < OrigWidth-1; ++i)
		{
			for (int j = 1; j <OrigHeight-1; ++j)
			{
				Horiz = 0;
				Vert = 0;
				
				int p = 0;
				for (int x = -1; x < 2; x++) {
					for (int y = -1; y < 2; y++) {
						p = OrigArray[ i + y, j + x];
 
						Horiz += Gx[x+1,y+1] * p;
        				Vert += Gy [x+1,y+1] * p;						
					}
				}
        				
				if ( (Horiz * Horiz) + (Vert * Vert) > Threshold)
					OrigColors[i + j * OrigWidth] = new Color(0,0,0,1);
				else
					OrigColors[i + j * OrigWidth] = new Color(1,1,1,1);
			}
		}

		// The whole pixel array is written back in one call, including the untouched border
		// pixels.
		InputTex.SetPixels(OrigColors,0);
	}
	
    #endregion
}
