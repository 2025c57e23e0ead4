/*
 * Tints a UI graphic with a vertical gradient by giving each vertex a colour between bottomColor
 * and topColor, according to its height within the graphic's vertical extent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextJianBian")]
public class TextJianBian : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        // The stream lists vertices per triangle, so some repeat; that does not change the min and
        // max found, and colours are then written back through the indexed vertices.
        List<UIVertex> vertexList = new List<UIVertex>();
        helper.GetUIVertexStream(vertexList);//把VertexHelper内容复制入List中
                                             //遍历临时List寻找位置最低和最高的顶点
                                             //Find the lowest and highest position vertex in the list
        float bottomY = vertexList[0].position.y;
        float topY = vertexList[0].position.y;

        for (int i = 1; i < vertexList.Count; i++)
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

        float height = topY - bottomY;//The height of the original text
        UIVertex vertex = new UIVertex();//This feels kind of wasteful as UIVertex.simpleVert already exists
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            // A vertex at bottomY gets bottomColor and one at topY gets topColor; with bottomY 0
            // and topY 20, a vertex at y 5 is a quarter of the way to topColor.
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
            helper.SetUIVertex(vertex, i);
        }
    }
}
