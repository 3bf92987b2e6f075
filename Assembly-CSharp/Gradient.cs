/*
 * Tints UI graphics with a vertical gradient. The vertex stream is scanned for its lowest and
 * highest y, and each vertex gets a color lerped from bottomColor to topColor by its relative
 * height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);

        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int y = 1; y < vertexList.Count; y++)
        {
            float Val = vertexList[y].position.y;
            if (Val > topY)
            {
                topY = Val;
            }
            else if (Val < bottomY)
            {
                bottomY = Val;
            }
        }

        float UIElementHeight = topY - bottomY;

        UIVertex vertex = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // For example, with bottomY 0 and topY 100, a vertex at y 25 gets the color a quarter
            // of the way from bottomColor to topColor.
            vertex.color = Color32.Lerp(bottomColor, topColor, ((vertex.position.y - bottomY) / UIElementHeight));
            helper.SetUIVertex(vertex, i);
        }
    }
}
