/*
 * Adds a vertical color gradient to a UI graphic. ModifyMesh pulls the graphic's triangle vertex
 * stream, ApplyGradient recolors each vertex by its height between bottomColor and topColor, and
 * the stream is written back as triangles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;


  [AddComponentMenu("UI/Effects/Gradient")]
  public class Gradient : BaseMeshEffect
  {
      [SerializeField]
      private Color32 topColor = Color.white;
      [SerializeField]
      private Color32 bottomColor = Color.black;

      public override void ModifyMesh(VertexHelper vh)
      {
          
          if (!IsActive())
                  return;

            List<UIVertex> vertexList = new List<UIVertex>();
          vh.GetUIVertexStream(vertexList);

          int count = vertexList.Count;
          ApplyGradient(vertexList, 0, count);
          vh.Clear();

          vh.AddUIVertexTriangleStream(vertexList);
      }

      /// <summary>
      /// Makes two passes over start..end: the first finds the lowest and highest Y, the second
      /// lerps by relative height. With bottomY 0 and topY 100, a vertex at Y 25 gets a color a
      /// quarter of the way to topColor.
      /// </summary>
      private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
      {
          if (vertexList.Count == 0)
              return;

          float bottomY = vertexList[0].position.y;

          float topY = vertexList[0].position.y;
         
          for (int i = start; i < end; i++)
          {
              UIVertex vertex = vertexList[i];
              float y = vertex.position.y;
              if (y > topY)
              {
                  topY = y;
              }
              else if (y < bottomY)
              {
                  bottomY = y;
              }
          }

          float uiEleHeight = topY - bottomY;

          for (int i = start; i < end; i++)
          {
              UIVertex vertex = vertexList[i];
              vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / uiEleHeight);
              vertexList[i] = vertex;
          }
      }
  }
