using UnityEngine;

/// <summary>
/// One slot in a layer holding alternative renderers, of which at most one is active. At least one
/// renderer must be assigned, since the current one is read by index.
/// </summary>
public class ScrollingBackgroundSection : MonoBehaviour {
	public Renderer[] m_possiblePieces;
    public float m_variationProbability = 0.5f;

	// Working variables
	private int m_currentPieceIndex;
	/// <summary>
	/// Stays at MaxValue until Awake measures the pieces.
	/// </summary>
	private float m_smallestPieceWidth = float.MaxValue;
	public float SmallestPieceWidth { get { return m_smallestPieceWidth; } }
	private float m_smallestPieceHeight = float.MaxValue;
	public float SmallestPieceHeight { get { return m_smallestPieceHeight; } }

	private float m_currentPieceWidth;
	public float CurrentPieceWidth {  get { return m_currentPieceWidth; } }
	private float m_currentPieceDepth;
	public float CurrentPieceDepth { get { return m_currentPieceDepth; } }

	public Renderer CurrentRenderer {  get { return m_possiblePieces[m_currentPieceIndex]; } }

	private float m_tileAdjustment = 0.01f;
    public float TileAdjustment { get { return m_tileAdjustment; } }

	// Use this for initialization
	void Awake () {
		// calculate variable sizes
		if (m_possiblePieces.Length > 0) {
			// Each renderer is measured before it is deactivated. Awake leaves every piece
			// inactive until ChoosePiece or SetPiece activates one.
			for (int i = 0; i < m_possiblePieces.Length; i++) {
				// Calculate piece width and compare to current smallest
				float pieceWidth = m_possiblePieces[i].bounds.max.x - m_possiblePieces[i].bounds.min.x;
				if (pieceWidth < m_smallestPieceWidth) {
					m_smallestPieceWidth = pieceWidth;
				}

				// Calculate piece height and compare to current smallest
				float pieceHeight = m_possiblePieces[i].bounds.max.y - m_possiblePieces[i].bounds.min.y;
				if (pieceHeight < m_smallestPieceHeight) {
					m_smallestPieceHeight = pieceHeight;
				}

				// Deactivate
				m_possiblePieces[i].gameObject.SetActive(false);
			}
		}

		// Set the current width with renderer.bounds
		m_currentPieceWidth = m_possiblePieces[m_currentPieceIndex].bounds.max.x - m_possiblePieces[m_currentPieceIndex].bounds.min.x;

		// If it's a mesh rendered piece we are going to want to know the depth also
		if (m_possiblePieces[m_currentPieceIndex] is MeshRenderer) {
			m_currentPieceDepth = m_possiblePieces[m_currentPieceIndex].bounds.max.z - m_possiblePieces[m_currentPieceIndex].bounds.min.z;
			// Mesh pieces get no tile adjustment; the others keep 0.01.
			m_tileAdjustment = 0.0f;
		}

		// Else - NOT a mesh renderer
		else {
			m_currentPieceDepth = 0.0f;
		}
	}

	public void ChoosePiece() {
		// Deactive current piece
		m_possiblePieces[m_currentPieceIndex].gameObject.SetActive(false);

		// Activate a random new piece
		// lets define a variation probabilty var
		float randomVariationValue = Random.Range (0.0f,1.0f);
		// Piece 0 is the default. With probability m_variationProbability, one of pieces 1 to
		// Length-1 is picked uniformly. Example: 4 pieces at 0.5 give piece 0 half the time and
		// each other piece about 16.7%. A single piece is always index 0.
		if (m_possiblePieces.Length > 1 && randomVariationValue < m_variationProbability) 
		{
			m_currentPieceIndex = Random.Range (1, m_possiblePieces.Length);
		} 
		else 
		{
			m_currentPieceIndex = 0;
		}
		m_possiblePieces [m_currentPieceIndex].gameObject.SetActive (true);

		// Set new piece width and depth
		SetCurrentPieceWidthAndDepth();
	}

	/// <summary>
	/// The index is not checked; callers pass 0 to Length-1.
	/// </summary>
	public void SetPiece(int index) {
        // Deactive current piece
        m_possiblePieces[m_currentPieceIndex].gameObject.SetActive(false);

        m_currentPieceIndex = index;
        m_possiblePieces[m_currentPieceIndex].gameObject.SetActive(true);

        // Set new piece width and depth
        SetCurrentPieceWidthAndDepth();
    }

	private void SetCurrentPieceWidthAndDepth() {
		// Set the current width with renderer.bounds
		m_currentPieceWidth = m_possiblePieces[m_currentPieceIndex].bounds.max.x - m_possiblePieces[m_currentPieceIndex].bounds.min.x;
		// Depth is always taken from bounds here, unlike Awake, which zeroes it for non-mesh
		// pieces.
		m_currentPieceDepth = m_possiblePieces[m_currentPieceIndex].bounds.max.z - m_possiblePieces[m_currentPieceIndex].bounds.min.z;
	}
}
