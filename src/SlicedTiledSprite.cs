/*
 * Builds a mesh for a sliced sprite whose borders keep their size while the centre part repeats at
 * its own size to fill dimensions. Build sizes the grid, writes the triangle indices, lays out row
 * heights and row UVs once, and then combines them with per-column offsets for each vertex row.
 * Each centre tile has its own pair of vertex columns, so tiles meet along zero-width quads and
 * the UVs can restart at every tile. The result is scaled, coloured and put into a new Mesh.
 */
using UnityEngine;

public class SlicedTiledSprite : tk2dSlicedSprite
{
	/// <summary>
	/// When true, the leftmost column of quads (the left border) gets no triangles.
	/// </summary>
	public bool dontShowLeftPart = false;
	public override void Build ()
	{
		// Columns needed are the two borders plus enough centre tiles to cover the rest, rounded
		// up. For example, with a target width of 10, an untrimmedBoundsData[1].x of 4 and left
		// and right borders of 0.25 each: (10 - 2) / 2 = 4 tiles, so 6 columns.
		int numCols = ((int)(Mathf.Ceil(((dimensions.x * CurrentSprite.texelSize.x ) - (this.borderLeft + this.borderRight) * CurrentSprite.untrimmedBoundsData[1].x)
                              / ( CurrentSprite.untrimmedBoundsData[1].x * (1.0f-(this.borderLeft+this.borderRight)) ) ))) + 2;
		int numRows = ((int)(Mathf.Ceil(((dimensions.y * CurrentSprite.texelSize.y ) - (this.borderBottom + this.borderTop) * CurrentSprite.untrimmedBoundsData[1].y)
		                                 / ( CurrentSprite.untrimmedBoundsData[1].y * (1.0f-(this.borderBottom+this.borderTop)) ) ))) + 2;
		int numVertices = numCols * numRows * 4;
		
		// resize data store
		this.meshUvs = new Vector2[numVertices];
		this.meshVertices = new Vector3[numVertices];
		this.meshColors = new Color32[numVertices];
		
		// Quads per vertex row: each centre column has its own vertex pair, so a row holds
		// 2*numCols - 2 vertices. With 6 columns that is 10 vertices and 9 quads.
		int stridex = numCols + (numCols - 3 >= 0 ? numCols - 3 : 0);
		int stridey = numRows + (numRows - 3 >= 0 ? numRows - 3 : 0);
		int numIndices = stridex * stridey * 6;
		this.meshIndices = new int[numIndices];
		this.meshNormals = new Vector3[0];
		this.meshTangents = new Vector4[0];
		
		// Generate indices
		for (int y = 0; y < stridey; ++y) 
		{
			int strueX = stridex;
			if(dontShowLeftPart)
				--strueX;
			
			for (int x = 0; x < stridex; ++x) 
			{
				int trueX = x;
				if(dontShowLeftPart)
				{
					trueX = x - 1;
					if(x == 0)
						continue;
				}
				// Each quad gets two triangles, with vertices numbered column + row * (stridex +
				// 1). With dontShowLeftPart the slots shift left by one and rows pack at stridex -
				// 1, which leaves the tail of the array at zero.
				this.meshIndices[(trueX + y * strueX) * 6 + 0] = x + y * (stridex + 1); 
				this.meshIndices[(trueX + y * strueX) * 6 + 1] = x + (y + 1) * (stridex + 1); 
				this.meshIndices[(trueX + y * strueX) * 6 + 2] = (x + 1) + y * (stridex + 1); 
				this.meshIndices[(trueX + y * strueX) * 6 + 3] = (x + 1) + y * (stridex + 1); 
				this.meshIndices[(trueX + y * strueX) * 6 + 4] = x + (y + 1) * (stridex + 1); 
				this.meshIndices[(trueX + y * strueX) * 6 + 5] = (x + 1) + (y + 1) * (stridex + 1); 
			}
		}
		
		float tileWidth = CurrentSprite.texelSize.x;
		float tileHeight = CurrentSprite.texelSize.y;
		Vector3[] spriteDefPositions = CurrentSprite.positions;
		float trimRectWidth = spriteDefPositions[1].x - spriteDefPositions[0].x;
		float trimRectHeight = spriteDefPositions[2].y - spriteDefPositions[0].y;
		
		// border
		float slicedTopBorder = borderTop * trimRectHeight;
		float slicedBottomBorder = borderBottom * trimRectHeight;
		float slicedRightBorder = borderRight * trimRectWidth;
		float slicedLeftBorder = borderLeft * trimRectWidth;
		
		float slicedRealWidth = (1.0f - borderLeft - borderRight) * trimRectWidth;
		float slicedRealHeight = (1.0f - borderTop - borderBottom) * trimRectHeight;
		
		float targetWidth = dimensions.x * tileWidth;
		float targetHeight = dimensions.y * tileHeight;
		
		Vector2[] spriteDefUvs = CurrentSprite.uvs;
		Vector2 tilingUvX = spriteDefUvs[1] - spriteDefUvs[0];
		Vector2 tilingUvY = spriteDefUvs[2] - spriteDefUvs[0];
		
		int vertsIndex;
		int uvIndex;
		
		// Generate vertices
		vertsIndex = 0;
		uvIndex = 0;
		Vector3[] verticesY = new Vector3[numRows * 2 + 1];
		verticesY[vertsIndex++] = new Vector3(0, 0.0f, 0);
		for (int y = 2; y < numRows; ++y)
		{
			verticesY[vertsIndex++] = new Vector3(0, slicedBottomBorder + (y - 2) * slicedRealHeight, 0);
			// Stops once the next tile would reach the top border; the last pair is clamped to
			// targetHeight - slicedTopBorder, so the final tile may be cut short.
			if(slicedBottomBorder + (y - 1) * slicedRealHeight >= targetHeight - slicedTopBorder)
			{
				verticesY[vertsIndex++] = new Vector3(0, targetHeight - slicedTopBorder, 0);
				break;
			}
			else
				verticesY[vertsIndex++] = new Vector3(0, slicedBottomBorder + (y - 1) * slicedRealHeight, 0);
		}
		verticesY[vertsIndex++] = new Vector3(0, targetHeight, 0);
		
		Vector2[] uvY = new Vector2[numRows * 2 + 1];
		uvY[uvIndex++] = spriteDefUvs[0];
		for(int y = 2; y < numRows; ++y )
		{
			if(slicedBottomBorder + (y - 1) * slicedRealHeight >= targetHeight - slicedTopBorder)
			{
                // For the cut tile, the UV span is shortened from its bottom, so it shows the part
                // next to the top border and joins it. For example, half a tile of height left
                // gives percent 0.5, so v runs from the middle of the centre to 1 - borderTop.
                float percent = (targetHeight - slicedTopBorder - slicedBottomBorder - (y-2) * slicedRealHeight) / slicedRealHeight;
				uvY[uvIndex++] = spriteDefUvs[0] + tilingUvY * (1.0f - borderTop) - tilingUvY * (1.0f - borderTop - borderBottom) * percent;
				uvY[uvIndex++] = spriteDefUvs[0] + tilingUvY * (1.0f - borderTop);
				break;
			}
			else
			{
				uvY[uvIndex++] = spriteDefUvs[0] + tilingUvY * borderBottom;
				uvY[uvIndex++] = spriteDefUvs[0] + tilingUvY * (borderBottom + (1.0f - borderTop - borderBottom));
			}
		}
		uvY[uvIndex++] = spriteDefUvs[0] + tilingUvY;
		
		// Each vertex row adds column offsets to its verticesY height and uvY value. The vertex
		// and UV loops must break at the same column or the two arrays fall out of step.
		vertsIndex = 0;
		uvIndex = 0;
		
			// X components
		for (int y = 0; y < stridey + 1; ++y)
		{
			// Left side vertices
			meshVertices[vertsIndex++] = verticesY[y];
			// 2nd column vertices
			
				
				
				for (int x = 2; x < numCols; ++x) 
				{
					// These are the start and end of centre tile x - 2; the end equals the next
					// tile's start, which gives a zero-width quad between them.
					meshVertices[vertsIndex++] = verticesY[y] + new Vector3( slicedLeftBorder + (x - 2) * slicedRealWidth, 0, 0);
					
					if(slicedLeftBorder + (x - 1) * slicedRealWidth >= targetWidth - slicedRightBorder)
					{
						meshVertices[vertsIndex++] = verticesY[y] + new Vector3(targetWidth - slicedRightBorder, 0, 0);
						break;
					}					
					else
						meshVertices[vertsIndex++] = verticesY[y] + new Vector3( slicedLeftBorder + (x - 1) * slicedRealWidth, 0, 0);
				}
			// Final Right
			meshVertices[vertsIndex++] = verticesY[y] + new Vector3(targetWidth, 0, 0);

			// UVs - Left side vertices
			meshUvs[uvIndex++] = uvY[y];
			
			// 2nd column
				
				for(int x = 2; x < numCols; ++x )
				{
					if(slicedLeftBorder + (x - 1) * slicedRealWidth >= targetWidth - slicedRightBorder)
					{
						float percent = (targetWidth - slicedLeftBorder - slicedRightBorder - (x-2) * slicedRealWidth) / slicedRealWidth;
						// Same clamping as for rows: the cut last column samples the part of the
						// centre next to the right border.
						meshUvs[uvIndex++] = uvY[y] + tilingUvX * (1.0f - borderRight) - tilingUvX * (1.0f - borderLeft - borderRight) * percent;
						meshUvs[uvIndex++] = uvY[y] + tilingUvX * (1.0f - borderRight);
						break;
					}
					else
					{
						meshUvs[uvIndex++] = uvY[y] + tilingUvX * borderLeft;
						meshUvs[uvIndex++] = uvY[y] + tilingUvX * (borderLeft + (1.0f - borderLeft - borderRight));
					}
				}
			
			// Right side
			meshUvs[uvIndex++] = uvY[y] + tilingUvX;
		} 
		

		// Scale vertices
		for (int i = 0; i < numVertices; ++i)
		{
			meshVertices[i] = Vector3.Scale(meshVertices[i], this.scale);
		}
		
		// Set initial color
		tk2dSpriteGeomGen.SetSpriteColors( meshColors, 0, numVertices, _color, collectionInst.premultipliedAlpha );
		
		// Create mesh
		Mesh mesh = new Mesh();
		
		mesh.vertices = this.meshVertices;
		mesh.uv = this.meshUvs;
		mesh.colors32 = this.meshColors;
		mesh.triangles = this.meshIndices;
		
		mesh.RecalculateBounds();
		
		// Each Build creates a new Mesh and replaces the filter's mesh.
		GetComponent<MeshFilter>().mesh = mesh;
	}
}
