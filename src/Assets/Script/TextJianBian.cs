/*
 * Paints a vertical gradient over a UI element's mesh by finding its lowest and highest vertex and
 * blending each vertex's colour from bottomColor to topColor by its height.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

[UnityEngine.AddComponentMenu("UI/Effects/TextJianBian")]
public class TextJianBian : BaseMeshEffect
{
	
	public UnityEngine.Color32 topColor = UnityEngine.Color.white;
	public UnityEngine.Color32 bottomColor = UnityEngine.Color.black;
	
	public override void ModifyMesh(VertexHelper helper)
	{
		if (!IsActive() || helper.currentVertCount == 0)
		{
			return;
		}


		List<UIVertex> vertexList = new List<UIVertex>();
		helper.GetUIVertexStream(vertexList);

		// Both bounds start at the first vertex, so the loop only widens them.
		var bottomY = vertexList[0].position.y;
		var topY = vertexList[0].position.y;

		for (int i = 1;i < vertexList.Count; i++)
		{
			float y = vertexList[i].position.y;
			if (y > topY)
			{
				topY = y;
			}
			else if (y < bottomY)
			{
				bottomY = y;
			}
		}

		var uiHeight = topY - bottomY;

		UIVertex vertext = new UIVertex();
		for (int i = 0; i < helper.currentVertCount; i++)
		{
			helper.PopulateUIVertex(ref vertext, i);
			// The fraction is the height above the bottom. For example, with bottomY 0, topY 20
			// and a vertex at y 5, t is 0.25 and the colour is a quarter of the way from
			// bottomColor to topColor.
			vertext.color = UnityEngine.Color32.Lerp(bottomColor, topColor, (vertext.position.y - bottomY) / uiHeight);//设置顶点的颜色
			helper.SetUIVertex(vertext, i);
		}
	}
}
