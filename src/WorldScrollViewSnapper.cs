using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the world map's ScrollRect, whose content holds four pages side by side: 0 home,
/// 1 Tropical, 2 Nuclear, 3 Hell. When a drag ends the map slides to the nearest page. The
/// scene's event trigger calls OnDrag and OnDragEnd.
/// </summary>
public class WorldScrollViewSnapper : MonoBehaviour
{
	public float m_snapSpeed = 10.0f;

	private ScrollRect m_scrollRect;
	private int m_pageCount = 4;
	private bool m_dragging;
	private bool m_snapping;
	private int m_targetNode;

	void Awake()
	{
		m_scrollRect = GetComponent<ScrollRect>();
	}

	private float NodePosition(int node)
	{
		return node / (float)(m_pageCount - 1);
	}

	/// <summary>
	/// The page whose position is closest to the current scroll, for example 0.4 gives page 1.
	/// </summary>
	public int GetNearestSelection()
	{
		int node = Mathf.RoundToInt(m_scrollRect.horizontalNormalizedPosition * (m_pageCount - 1));
		return Mathf.Clamp(node, 0, m_pageCount - 1);
	}

	public void InstantSetToNode(int node)
	{
		m_snapping = false;
		m_targetNode = Mathf.Clamp(node, 0, m_pageCount - 1);
		m_scrollRect.velocity = Vector2.zero;
		m_scrollRect.horizontalNormalizedPosition = NodePosition(m_targetNode);
	}

	/// <summary>
	/// Themes without a page of their own show the home page.
	/// </summary>
	public void InstantSetToTheme(LevelTheme theme)
	{
		switch (theme)
		{
			case LevelTheme.Tropical:
				InstantSetToNode(1);
				break;
			case LevelTheme.Nuclear:
				InstantSetToNode(2);
				break;
			case LevelTheme.Hell:
				InstantSetToNode(3);
				break;
			default:
				InstantSetToNode(0);
				break;
		}
	}

	/// <summary>
	/// Slides one page right; on the last page it stays there.
	/// </summary>
	public void RightArrowClicked()
	{
		int node = m_snapping ? m_targetNode : GetNearestSelection();
		SnapToNode(node + 1);
	}

	public void OnDrag()
	{
		m_dragging = true;
		m_snapping = false;
	}

	public void OnDragEnd()
	{
		m_dragging = false;
		SnapToNode(GetNearestSelection());
	}

	private void SnapToNode(int node)
	{
		m_targetNode = Mathf.Clamp(node, 0, m_pageCount - 1);
		m_snapping = true;
	}

	/// <summary>
	/// Closes a share of the remaining distance each frame and lands exactly on the page once
	/// within a thousandth of the scroll.
	/// </summary>
	void Update()
	{
		if (m_snapping && !m_dragging)
		{
			m_scrollRect.velocity = Vector2.zero;
			float target = NodePosition(m_targetNode);
			float position = Mathf.Lerp(m_scrollRect.horizontalNormalizedPosition, target, m_snapSpeed * Time.deltaTime);
			if (Mathf.Abs(position - target) < 0.001f)
			{
				position = target;
				m_snapping = false;
			}
			m_scrollRect.horizontalNormalizedPosition = position;
		}
	}
}
