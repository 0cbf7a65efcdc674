using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a row of section pieces covering the camera width at this layer's depth, moving pieces
/// that leave one side to the other. It registers for checkpoints and realigns on restore.
/// </summary>
public class ScrollingBackgroundLayer : MonoBehaviour, iCheckpointRestoreable {
	public ScrollingBackgroundSection m_sectionPiece;
	public enum LayerOrientation { Horizontal, Vertical }
	public LayerOrientation m_layerOrientation;
	public enum LayerType { Tiling, Random, InOrder, FixedXPosition }
	public LayerType m_layerType;
	public float m_fixedXPosition;

	// Random layer settings
	public int m_numberOfPieces = 2;
	public float m_distanceMinRandomX = 10.0f;
	public float m_distanceMaxRandomX = 40.0f;

	// pre-define vector 3s with *0.0f to make sure they match properly
	private Vector3 m_cameraMaxVector = new Vector3(1.0f, 0.5f, 0.0f);
	/// <summary>
	/// Viewport points for the left (x 0) and right (x 1) edges at mid height. z is set before each
	/// use to the camera-to-layer distance.
	/// </summary>
	private Vector3 m_cameraMinVector = new Vector3(0.0f, 0.5f, 0.0f);

	Camera m_camera;
	private CameraFollow m_cameraFollow;
	private List<ScrollingBackgroundSection> m_layerSections = new List<ScrollingBackgroundSection>();
	public ScrollingBackgroundSection Piece { get { return m_layerSections[0]; } }
	private float m_layerDepth;
	public float LayerDepth { get { return m_layerDepth; } }
	float m_layerPieceWidth;
	TiplerController m_tipler;
	private int m_currentInOrderIndex;
	private float m_cameraFurthestZ;
	public float CameraFurthestZ { get { return m_cameraFurthestZ; } }
	public bool m_scrollOnceOnScreen;

	// Working variables
	Vector3 m_workingCameraMax;
	Vector3 m_workingCameraMin;
	Vector3 m_workVector3;

	public void OnEnable() {
		// Register checkpoint restoreable
		CheckpointManager.AddCheckpointRestoreable(this);
	}	
	
	public void OnDisable() {
		// Deregister checkpoint restoreable
		CheckpointManager.RemoveCheckpointRestoreable(this);
	}

	// Use this for initialization
	void Awake () {
		// Initial variable setup
		m_camera = Camera.main;

		// Store state for checkpoints
		StoreState();
	}

    // Use this for initialization
	void Start () {
		// Record and initial setup of other used scripts
		m_cameraFollow = CameraFollow.instance;
		m_tipler = TiplerController.instance;

		// Find furthest out camera zone
		FindFurthestZ();

		// Record layer depth for calulcations later
		m_layerDepth = m_sectionPiece.CurrentRenderer.transform.position.z + (m_sectionPiece.CurrentPieceDepth / 2);

		// Calculate how many pieces need to be in the layer
		m_cameraMaxVector.z = -m_cameraFurthestZ + m_layerDepth;
		// Uses the furthest zoom of any camera zone, so the row is sized for the widest view.
		// Example: furthest z -20 and layer depth 10 give a viewport distance of 30.
		Vector3 cameraMax = m_camera.ViewportToWorldPoint(m_cameraMaxVector);

		m_cameraMinVector.z = -m_cameraFurthestZ + m_layerDepth;
		Vector3 cameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		// Add first piece to array
		m_layerSections.Add (m_sectionPiece);

		// On a tiling layer or in order layer create enough pieces to over the distance between the camera edges
		if (m_layerType == LayerType.Tiling || m_layerType == LayerType.InOrder) {
			// Calculate distance background needs to cover
			float distanceToCover = cameraMax.x - cameraMin.x;

			// Calculate number of additional pieces required based on approx width of smallest background piece
			m_layerPieceWidth = m_sectionPiece.SmallestPieceWidth;
			// Counts pieces by the smallest possible width, so wider pieces over-cover. The +1
			// keeps one spare beyond full coverage. Example: 35 to cover at width 10 needs 4; with
			// 1 already listed, 4 are added for 5 in total.
			int numberOfPiecesRequired = Mathf.CeilToInt(distanceToCover / m_layerPieceWidth);
			int numberOfPiecesToAdd = numberOfPiecesRequired - m_layerSections.Count + 1;

			// Instantiate needed layers
			CreateLayerPieces(numberOfPiecesToAdd);
		} else if (m_layerType == LayerType.Random) {
			// Calculate how many additional pieces required
			int numberOfPiecesToAdd = m_numberOfPieces - m_layerSections.Count;

			// Instantiate needed layers
			CreateLayerPieces(numberOfPiecesToAdd);
		}

		// Align layers to camera
		AlignLayer();
	}

	/// <summary>
	/// Clones the first section piece with its parent, local position and scale. A count of zero or
	/// less adds nothing.
	/// </summary>
	void CreateLayerPieces(int numOfPieces) {
		for (int i = 0; i < numOfPieces; i++) {
			GameObject extraPiece = Instantiate(m_sectionPiece.gameObject);
			extraPiece.transform.parent = m_sectionPiece.transform.parent;

			// Play section piece in same location as position piece
			extraPiece.transform.localPosition = m_sectionPiece.transform.localPosition;

			// Play section piece in same scale as position piece
			extraPiece.transform.localScale = m_sectionPiece.transform.localScale;

			// Add to back layer pieces list
			ScrollingBackgroundSection newLayerPiece = extraPiece.GetComponent<ScrollingBackgroundSection>();
			m_layerSections.Add (newLayerPiece);
		}
	}

	/// <summary>
	/// Treats the lowest z as furthest out. It starts from the camera's own z, so zones can only
	/// push it further, then scales the result by ZoomScaler. Only camera zones active at this
	/// point are found.
	/// </summary>
	void FindFurthestZ() {
		CameraZone[] cameraZones = FindObjectsOfType<CameraZone>();
		m_cameraFurthestZ = m_camera.transform.position.z;

		for (int i = 0; i < cameraZones.Length; i ++) {
			CameraZone cameraZone = cameraZones[i];
			if (cameraZone.m_adjustCameraZoom && cameraZone.m_cameraZoom < m_cameraFurthestZ) {
				m_cameraFurthestZ = cameraZone.m_cameraZoom;
			}
		}

		m_cameraFurthestZ *= CameraFollow.ZoomScaler;
	}

	/// <summary>
	/// Lays pieces left to right from the camera's left edge. Called from Start and after a
	/// checkpoint restore.
	/// </summary>
	public void AlignLayer() {
		// Figure out how wide the camera will be from the left to the right of the screen
		Vector3 cameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		// Place layer pieces so they cover camera
		float randomExtraDistance = 0;
		for (int i = 0; i < m_layerSections.Count; i++) {
			ScrollingBackgroundSection currentLayerPiece = m_layerSections[i];

			// Update current item
			if (m_layerType != LayerType.InOrder) {
				currentLayerPiece.ChoosePiece();
			} else {
				currentLayerPiece.SetPiece(m_currentInOrderIndex);
				// Sets the piece, then advances the shared index, wrapping after the last.
				// Example: with 3 possible pieces, index 2 sets piece 2 and the index becomes 0.
				if (m_currentInOrderIndex++ >= currentLayerPiece.m_possiblePieces.Length - 1) {
					m_currentInOrderIndex = 0;
				}
			}

			// Get renderer to position
			m_workVector3 = currentLayerPiece.CurrentRenderer.transform.position;

			// Random layers get a fresh gap before every piece, including the first.
			if (m_layerType == LayerType.Random) {
				randomExtraDistance = Random.Range(m_distanceMinRandomX, m_distanceMaxRandomX);
			}

			// First piece CENTER mid particle on position
			if (i == 0) {
				if (!m_scrollOnceOnScreen) {
					// Offsets by the pivot-to-right-bound distance, so a centred piece starts at
					// the camera's left edge. Scroll-once layers keep the first piece at its scene
					// x.
					m_workVector3.x = (cameraMin.x + (currentLayerPiece.CurrentRenderer.bounds.max.x - m_workVector3.x)) + randomExtraDistance;
				}
			}
			
			else {
				// Every other piece
				ScrollingBackgroundSection previousLayerPiece = m_layerSections[i - 1];
				// Abuts the previous piece centre to centre. Example: previous at 5 with width 10,
				// current width 12, gives 16. TileAdjustment then pulls it left slightly (0.01 for
				// non-mesh pieces).
				m_workVector3.x = previousLayerPiece.CurrentRenderer.transform.position.x
					+ previousLayerPiece.CurrentPieceWidth / 2
					+ currentLayerPiece.CurrentPieceWidth / 2
					+ randomExtraDistance;
			}

			// Adjust for tiling adjustments
			m_workVector3.x -= currentLayerPiece.TileAdjustment;

			// Force fixed positions
			if (m_layerType == LayerType.FixedXPosition) {
				// Overrides all other placement, so every piece of this layer sits at the same x.
				m_workVector3.x = m_fixedXPosition;
			}

			// Actually position
			currentLayerPiece.CurrentRenderer.transform.position = m_workVector3;
		}
	}

	// Update is called once per frame
	void Update () {
		// Dont update if game is over
		if (LevelController.instance.LevelState != LevelController.LevelStates.EndScreen) {
			// Pieces stop moving once the level has ended.
			SectionUpdate();
		}
	}

	void SectionUpdate() {
		// Horizontal - From RIGHT to LEFT screen
		if (m_layerOrientation == LayerOrientation.Horizontal) {
			// Vertical orientation gets no per-frame movement here.
			HorizontalUpdate();
		}
	}

	/// <summary>
	/// Recomputes the camera edges every frame. A piece wholly past the trailing edge moves to the
	/// leading side. Tiling and in-order pieces butt onto the neighbour in list order. Random
	/// pieces go past the camera edge plus a random gap, regardless of the other pieces. Direction
	/// 0 counts as forward.
	/// </summary>
	void HorizontalUpdate() {
		// Calculate min X and Max X position of visible camera area
		m_cameraMaxVector.z = -m_cameraFurthestZ + m_layerDepth;
		m_workingCameraMax = m_camera.ViewportToWorldPoint(m_cameraMaxVector);

		m_cameraMinVector.z = -m_cameraFurthestZ + m_layerDepth;
		m_workingCameraMin = m_camera.ViewportToWorldPoint(m_cameraMinVector);

		// From top to bottom - what goes off screen "below" what
		// Go through all layers
		if (m_cameraFollow.Direction >= 0) {
			// Going forward - pieces that go off the left go on the right
			for (int i = 0; i < m_layerSections.Count; i++) {
				// Current layer positon
				ScrollingBackgroundSection currentLayerSection = m_layerSections[i];

				// Is piece off to the LEFT?
				if (currentLayerSection.CurrentRenderer.bounds.max.x < m_workingCameraMin.x) {
					// Tiling or in order?
					if (m_layerType == LayerType.Tiling || m_layerType == LayerType.InOrder) {
						// iN order pick next piece
						if (m_layerType == LayerType.InOrder) {
							// The new piece is set before positioning, so the width used below is
							// the new one.
							currentLayerSection.SetPiece(m_currentInOrderIndex);
							if (m_currentInOrderIndex++ >= currentLayerSection.m_possiblePieces.Length - 1) {
								m_currentInOrderIndex = 0;
							}
						}

						// Get last section piece
						ScrollingBackgroundSection precedingLayerSection;
						// Piece i always goes right of piece i-1, wrapping 0 to the last. This
						// keeps the list in cyclic left-to-right order. The 0.2 makes the new
						// piece overlap its neighbour instead of leaving a gap.
						if (i == 0) {
							precedingLayerSection = m_layerSections[m_layerSections.Count - 1];
						} else {
							precedingLayerSection = m_layerSections[i - 1];
						}

						// Put piece on the RIGHT
						// Base - start position
						m_workVector3 = currentLayerSection.CurrentRenderer.transform.position;

						// Calculate just off the right side of the screen
						m_workVector3.x = precedingLayerSection.CurrentRenderer.transform.position.x
							+ (precedingLayerSection.CurrentPieceWidth / 2)
							+ (currentLayerSection.CurrentPieceWidth / 2)
							- 0.2f;

						// Adjust for tiling alignment issues
						m_workVector3.x -= currentLayerSection.TileAdjustment;

						// Set position
						currentLayerSection.CurrentRenderer.transform.position = m_workVector3;
					}

					// Random
					else if (m_layerType == LayerType.Random) {
						// Choose a new particle
						currentLayerSection.ChoosePiece();

						// Put piece on the RIGHT
						// Base - start position
						m_workVector3 = currentLayerSection.CurrentRenderer.transform.position;

                        // Calculate just off the right side of the screen
                        m_workVector3.x = m_workingCameraMax.x
                            + (currentLayerSection.CurrentPieceWidth / 2)
                            + Random.Range(m_distanceMinRandomX, m_distanceMaxRandomX);

						// Adjust for tiling alignment issues
						m_workVector3.x -= currentLayerSection.TileAdjustment;

						// Set positon
						currentLayerSection.CurrentRenderer.transform.position = m_workVector3;
					}

				}
			}
		}

		// First check that this isnt a start once scroll
		else if (!m_scrollOnceOnScreen) {
			// Going backword - pieces that go off the right go on the left
			for (int i = 0; i < m_layerSections.Count; i++) {
				// Current layer positon
				ScrollingBackgroundSection currentLayerSection = m_layerSections[i];

				// Is piece off to the RIGHT?
				if (currentLayerSection.CurrentRenderer.bounds.min.x > m_workingCameraMax.x) {
					// Tiling or in order?
					if (m_layerType == LayerType.Tiling || m_layerType == LayerType.InOrder) {
						// iN order pick next piece
						if (m_layerType == LayerType.InOrder) {
							currentLayerSection.SetPiece(m_currentInOrderIndex);
							// Sets the piece, then steps the shared index down, wrapping from 0 to
							// the last. The index is the same one the forward path advances.
							if (m_currentInOrderIndex-- <= 0) {
								m_currentInOrderIndex = currentLayerSection.m_possiblePieces.Length - 1;
							}
						}

						// Get last section piece
						ScrollingBackgroundSection precedingLayerSection;
						// Mirror of the forward case: piece i goes left of i+1, wrapping the last
						// to the first. The 0.2 overlap and TileAdjustment are applied in the
						// opposite direction. This branch never runs for scroll-once layers.
						if (i == m_layerSections.Count - 1) {
							precedingLayerSection = m_layerSections[0];
						} else {
							precedingLayerSection = m_layerSections[i + 1];
						}

						// Put piece on the LEFT
						// Base - start position
						m_workVector3 = currentLayerSection.CurrentRenderer.transform.position;

						// Calculate just off of the left side of the screen
						m_workVector3.x = precedingLayerSection.CurrentRenderer.transform.position.x
							- (precedingLayerSection.CurrentPieceWidth / 2)
							- (currentLayerSection.CurrentPieceWidth / 2)
							+ 0.2f;

						// Adjust for tiling alignment issues
						m_workVector3.x += currentLayerSection.TileAdjustment;

						// Set positon
						currentLayerSection.CurrentRenderer.transform.position = m_workVector3;
					}

					// Random
					else if (m_layerType == LayerType.Random) {
						// Choose a new particle
						currentLayerSection.ChoosePiece();

						// Put piece on the LEFT
						// Base - start position
						m_workVector3 = currentLayerSection.CurrentRenderer.transform.position;

                        // Calculate just off of the left side of the screen
                        m_workVector3.x = m_workingCameraMin.x
                            - (currentLayerSection.CurrentPieceWidth / 2)
                            - Random.Range(m_distanceMinRandomX, m_distanceMaxRandomX);

						// Adjust for tiling alignment issues
						m_workVector3.x += currentLayerSection.TileAdjustment;

						// Set positon
						currentLayerSection.CurrentRenderer.transform.position = m_workVector3;
					}
				}
			}
		}
	}

	/// <summary>
	/// Nothing is stored; a restore only realigns to the current camera.
	/// </summary>
	public void StoreState() {
		
	}

	/// <summary>
	/// Re-picks random pieces, and in-order layers continue from the current index rather than
	/// restarting.
	/// </summary>
	public void RestoreState() {
		AlignLayer();
	}
}
