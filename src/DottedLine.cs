/*
 * Keeps the line renderer's two ends on the two assigned objects after every Update, in the editor
 * as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DottedLine : MonoBehaviour
{
    public LineRenderer m_lineRenderer;

    public GameObject m_pointA;
    public GameObject m_pointB;

    void LateUpdate()
    {
        if (m_pointA != null
            && m_pointB != null)
        {
            Vector3 pointACorrected = m_pointA.transform.position;
            // Both ends get z = 1, whatever depth the objects sit at.
            pointACorrected.z = 1;

            Vector3 pointBCorrected = m_pointB.transform.position;
            pointBCorrected.z = 1;

            m_lineRenderer.SetPosition(0, pointACorrected);
            m_lineRenderer.SetPosition(1, pointBCorrected);
        }
    }
}
