using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Stacks copies of a whole horizontal layer vertically and moves the top or bottom copy across as
/// the camera rises or falls. It realigns on checkpoint restore.
/// </summary>
public class VerticalBackgroundLayer : MonoBehaviour, iCheckpointRestoreable {
	public ScrollingBackgroundLayer m_backgroundLayer;

	// Arrays for each parralax layer
	public List<ScrollingBackgroundLayer> m_layers = new List<ScrollingBackgroundLayer>();

	// Working variables
	private float m_layerDepth;
	private Camera m_camera;
	private float m_layerPieceHeight;
	private float m_cameraZ;
	private int m_topPieceIndex;
	private int m_bottomPieceIndex;

	// pre-define vector 3s with *0.0f to make sure they match properly
	private Vector3 m_cameraMaxVector = new Vector3(0.5f, 1.0f, 0.0f);
	/// <summary>
	/// Viewport points for the bottom (y 0) and top (y 1) edges at mid width.
	/// </summary>
	private Vector3 m_cameraMinVector = new Vector3(0.5f, 0.0f, 0.0f);
	private Vector3 m_workVector3;

	// Use this for initialization
	void Awake () {
		// Initial variable setup
		m_camera = Camera.main;

		// Store state for checkpoints
		StoreState();
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(SetupAfter1FrameDelay());
	}

	// Register with checkpoint manager
	public void OnEnable() {
		// Register checkpoint restoreable
		CheckpointManager.AddCheckpointRestoreable(this);
	}

	// Deregister with checkpoint manager
	public void OnDisable() {
		// Deregister checkpoint restoreable
		CheckpointManager.RemoveCheckpointRestoreable(this);		
	}

	/// <summary>
	/// CameraFurthestZ and LayerDepth are set in the layer's Start. So the layer is activated and
	/// another frame passes before they are read.
	/// </summary>
	private IEnumerator SetupAfter1FrameDelay() {
		// We need to wait till the camera is setup
		while (!CameraFollow.m_cameraSetup) {
			yield return new WaitForEndOfFrame();
		}

		// Make sure the first layer is active
		m_backgroundLayer.gameObject.SetActive(true);

		// We need buffer
		yield return new WaitForEndOfFrame();

		// Record and initial setup of other used scripts
		m_cameraZ = m_backgroundLayer.CameraFurthestZ;

		// Record layer depth for calulcations later
		m_layerDepth = m_backgroundLayer.LayerDepth;

		// Calculate how many pieces need to be in the parralax
		m_cameraMaxVector.z = -m_cameraZ + m_layerDepth;
		Vector3 cameraMax = m_camera.ViewportToWorldPoint(m_cameraMaxVector);

		m_cameraMinVector.z = -m_cameraZ + m_layerDepth;
		Vector3 cameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);
		
		// Add first piece to array so backgorunds are aligned
		Vector3 layerPos = m_backgroundLayer.transform.position;

		// The position is written back unchanged.
		m_backgroundLayer.transform.position = layerPos;
		m_layers.Add (m_backgroundLayer);

		// Calculate distance background needs to cover
		float neededScreenHeight = cameraMax.y - cameraMin.y;

		// Calculate number of additional pieces required based on approx height of smallest background piece
		m_layerPieceHeight = m_backgroundLayer.m_sectionPiece.SmallestPieceHeight;
		// Example: a height of 25 and a piece height of 10 need 3 pieces; with 1 listed, 2 are
		// added.
		int piecesNeeded = Mathf.CeilToInt(neededScreenHeight / m_layerPieceHeight);
		int numberOfPiecesToAdd = piecesNeeded - m_layers.Count;

		// Sometimes the vertical background just isnt large enough for the camera 
		if (numberOfPiecesToAdd == 1) {
			// When exactly one is missing, two are added instead. Zero or fewer adds none.
			numberOfPiecesToAdd++;
		}

		// Instantiate needed layers
		CreateLayers(numberOfPiecesToAdd);

		// Align layers to camera
		AlignLayer();
	}

	/// <summary>
	/// Clones the whole layer, each with its own section pieces, under the same parent with the
	/// same local position and scale.
	/// </summary>
	void CreateLayers(int numOfPieces) {
		for (int i = 0; i < numOfPieces; i++) {
			GameObject newLayer = Instantiate(m_backgroundLayer.gameObject);
			newLayer.transform.parent = m_backgroundLayer.transform.parent;

			// Play section piece in same location as position piece
			newLayer.transform.localPosition = m_backgroundLayer.transform.localPosition;

			// Play section piece in same scale as position piece
			newLayer.transform.localScale = m_backgroundLayer.transform.localScale;

			// Add to back layer pieces list
			ScrollingBackgroundLayer newLayerPiece = newLayer.GetComponent<ScrollingBackgroundLayer>();
			m_layers.Add (newLayerPiece);
		}
	}

	/// <summary>
	/// Stacks layers upward from the camera's bottom edge, one piece height apart. After this, list
	/// order is bottom to top.
	/// </summary>
	public void AlignLayer() {
		Vector3 cameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		// Place layer pieces so they cover camera
		for (int i = 0; i < m_layers.Count; i++) {
			ScrollingBackgroundLayer currentLayerPiece = m_layers[i];

			m_workVector3 = currentLayerPiece.transform.position;

			// First piece CENTER mid particle on position
			if (i == 0) {
				m_workVector3.y = cameraMin.y + m_backgroundLayer.m_sectionPiece.SmallestPieceHeight;
			}
			
			else {
				// Every other piece
				ScrollingBackgroundLayer previousLayerPiece = m_layers[i - 1];
				m_workVector3.y = previousLayerPiece.transform.position.y
					+ m_backgroundLayer.m_sectionPiece.SmallestPieceHeight;
			}

			currentLayerPiece.transform.position = m_workVector3;
		}

		// Record which index is currently top and bottom
		m_bottomPieceIndex = 0;
		// Top and bottom indices move cyclically through the list from here on.
		m_topPieceIndex = m_layers.Count - 1;
	}

	/// <summary>
	/// Only the current top and bottom layers are checked, with a margin of 1 unit beyond each
	/// camera edge.
	/// </summary>
	public void Update() {
		// Calculate min Y and Max Y position of visible camera area
		m_cameraMaxVector.z = -m_cameraZ + m_layerDepth;
		Vector3 cameraMax = m_camera.ViewportToWorldPoint(m_cameraMaxVector);

		m_cameraMinVector.z = -m_cameraZ + m_layerDepth;
		Vector3 cameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		// From top to bottom - what goes off screen "below" what
		// Go through all layers
		for (int i = 0; i < m_layers.Count; i++) {
			// Current layer positon
			ScrollingBackgroundLayer currentLayer = m_layers[i];

			// Is piece on top?
			if (i == m_topPieceIndex) {
				// Is top layer off screen?
				if (currentLayer.Piece.CurrentRenderer.bounds.max.y < (cameraMax.y + 1.0f)) {
					// Get next top layer index
					int topLayerIndex = 0;
					// The layer after the top, wrapping to 0, is moved above it. It overlaps the
					// top by 0.2.
					if (i == m_layers.Count - 1) {
						topLayerIndex = 0;
					} else {
						topLayerIndex = i + 1;
					}

					// Leave piece where it is on bottom of top layer
					ScrollingBackgroundLayer topLayer = m_layers[topLayerIndex];

					// Position supplied top layer above
					m_workVector3 = currentLayer.transform.position;
					m_workVector3.y += m_backgroundLayer.m_sectionPiece.SmallestPieceHeight - 0.2f;
					topLayer.transform.position = m_workVector3;

					// Update top index to one of the top pieces
					m_topPieceIndex = topLayerIndex;
					m_bottomPieceIndex = (topLayerIndex + 1) % m_layers.Count;
				}
			}

			// It isnt top piece - a bottom one?
			else if (i == m_bottomPieceIndex) {
				// Is it off bottom of screen?
				if (currentLayer.Piece.CurrentRenderer.bounds.min.y > (cameraMin.y - 1.0f)) {
					// Get bottom layer index
					int bottomLayerIndex = 0;
					// The layer before the bottom, wrapping to the last, is moved below it. It overlaps
					// the bottom by 0.2.
					if (i == 0) {
						bottomLayerIndex = m_layers.Count - 1;
					} else {
						bottomLayerIndex = i - 1;
					}

					// Leave piece where it is on bottom of top layer
					ScrollingBackgroundLayer bottomLayer = m_layers[bottomLayerIndex];

					// Position supplied bottom layer below
					m_workVector3 = currentLayer.transform.position;
					m_workVector3.y -= m_backgroundLayer.m_sectionPiece.SmallestPieceHeight - 0.2f;
					bottomLayer.transform.position = m_workVector3;

					// Update bottom index to one of the bottom pieces
					m_bottomPieceIndex = bottomLayerIndex;
					m_topPieceIndex = (bottomLayerIndex + m_layers.Count - 1) % m_layers.Count;
				}
			}
		}
	}

	public void StoreState() {
		
	}

	/// <summary>
	/// Realigns from the camera's bottom edge and resets the top and bottom indices.
	/// </summary>
	public void RestoreState() {
		AlignLayer();
	}
}
