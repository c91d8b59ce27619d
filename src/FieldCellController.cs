/*
 * Runs one cell of the minefield. It holds the cell's phase, mine flag and neighbour count, and
 * turns clicks from MouseClickReceiver into open or mark actions that it reports to
 * GameMasterController. The host calls Setup once, then ResetCell, SetMine and SetNeighborMine to
 * lay out a round. It calls CellTest when marks are tested, CellCheck when a round ends and
 * CellClear at shutdown. ChangeSprite turns the phase into a sprite index and a receiver target
 * type.
 */
using UnityEngine;


public class FieldCellController : MonoBehaviour {

	/// <summary>
	/// ChangeSprite uses indices 0 to 8 as neighbour counts in TEST, and 7 to 11 for the other
	/// phases.
	/// </summary>
	public Sprite[] itsSprites = new Sprite[12];

	private SpriteRenderer itsRenderer;
	private MouseClickReceiver itsClickReceiver;
	private GameMasterController itsHost;
	private ParticleSystem itsExplosion0;
	private ParticleSystem itsExplosion1;
	private ParticleSystem itsExplosion2;

	private int itsCellIndex;
	private int itsSpriteIndex;
	/// <summary>
	/// A cell starts as TEST, and the outer frame the host never resets stays that way. Clicks,
	/// CellTest, CellCheck and OpenNeighbor all ignore the TEST phase.
	/// </summary>
	private enumCellPhase itsCellPhase = enumCellPhase.TEST;
	private int itsNeighborMine;
	private bool itsMine;


	/// <summary>
	/// The order matters: CellCheck treats every value up to MARK as still unresolved.
	/// </summary>
	private enum enumCellPhase {
		FAR = 0,
		NEAR = 1,
		MARK = 2,
		TEST = 3,
		FAIL = 4,
		BOM = 5,
		CHECK = 6,
	}


	private void Awake(){
		itsClickReceiver = GetComponent<MouseClickReceiver>();
		// Awake runs during Instantiate, so the delegate is in place before the host calls Setup.
		itsClickReceiver.SetDelegate( CellClicked, null, null, null );
		return;
	}


	private void Start(){
		itsRenderer = GetComponent<SpriteRenderer>();
		itsExplosion0 = transform.Find( "MineExplosion0" ).GetComponent<ParticleSystem>();
		itsExplosion1 = transform.Find( "MineExplosion1" ).GetComponent<ParticleSystem>();
		itsExplosion2 = transform.Find( "MineExplosion2" ).GetComponent<ParticleSystem>();
		return;
	}
	
	
	
	public void Setup( GameMasterController theHost, int theIndex ){
		itsHost = theHost;
		itsCellIndex = theIndex;
		// Setup runs before this cell's Start has fetched the renderer. The default TEST phase
		// with no mine and a count of 0 gives index 0, which equals the initial itsSpriteIndex, so
		// the renderer is not touched here.
		ChangeSprite();
		return;
	}
	
	
	
	public void ResetCell( bool theNearFlag ){
		// Cells on the edge of the playable area start NEAR and can be opened. All others stay FAR
		// until a neighbour is opened.
		if( theNearFlag ){ itsCellPhase = enumCellPhase.NEAR; } else { itsCellPhase = enumCellPhase.FAR; }
		itsNeighborMine = 0;
		itsMine = false;
		ChangeSprite();
		return;
	}
	
	
	
	public void SetMine(){
		itsMine = true;
		ChangeSprite();
		return;
	}
	
	
	
	public void SetNeighborMine( int theValue ){
		itsNeighborMine = theValue;
		ChangeSprite();
		return;
	}
	
	
	
	public void OpenNeighbor(){
		if( itsCellPhase == enumCellPhase.FAR ){
			itsCellPhase = enumCellPhase.NEAR;
			// FAR and NEAR share sprite index 7, so only the target type needs updating.
			itsClickReceiver.itsTargetType = 2;
		}
		return;
	}
	
	
	
	public void CellClicked( int theButton ){
		// Button 1 marks the cell; any other button value opens it.
		if( theButton == 1 ){ CellMark(); } else { CellOpen(); }
		return;
	}
	
	
	
	private void CellOpen(){
		// Only a NEAR cell can be stepped on. The host opens its four orthogonal neighbours and
		// scores the step or the hit.
		if( itsCellPhase == enumCellPhase.NEAR ){
			if( itsMine ){
				itsCellPhase = enumCellPhase.BOM;
				itsExplosion1.Play();
				itsExplosion2.Play();
			}else{
				itsCellPhase = enumCellPhase.TEST;
			}
			itsHost.CellOpend( itsCellIndex, itsMine );
			ChangeSprite();
			return;
		}
		// Opening a FAIL cell turns it back into a revealed TEST cell and does not report to the
		// host.
		if( itsCellPhase == enumCellPhase.FAIL ){
			itsCellPhase = enumCellPhase.TEST;
			ChangeSprite();
			return;
		}
		return;
	}
	
	
	
	private void CellMark(){
		// Marking toggles between NEAR and MARK, and the host's mark count goes up by 1 on mark
		// and down by 1 on unmark.
		if( itsCellPhase == enumCellPhase.NEAR ){
			itsCellPhase = enumCellPhase.MARK;
			itsHost.CellMarked( itsCellIndex, true );
			ChangeSprite();
			return;
		}
		if( itsCellPhase == enumCellPhase.MARK ){
			itsCellPhase = enumCellPhase.NEAR;
			itsHost.CellMarked( itsCellIndex, false );
			ChangeSprite();
			return;
		}
		return;
	}
	
	
	
	public void CellTest(){
		// Only marked cells react. A marked mine becomes a revealed TEST cell and a marked safe
		// cell becomes FAIL; the host is told either way.
		if( itsCellPhase == enumCellPhase.MARK ){
			itsExplosion0.Play();
			if( itsMine ){
				itsCellPhase = enumCellPhase.TEST;
				itsExplosion1.Play();
				itsExplosion2.Play();
			}else{
				itsCellPhase = enumCellPhase.FAIL;
			}
			itsHost.CellTested( itsCellIndex, itsMine );
			ChangeSprite();
			return;
		}
		return;
	}
	
	
	
	public void CellCheck(){
		// FAR, NEAR and MARK are the phases at or below MARK. Revealed, failed and exploded cells
		// keep their sprite.
		if( itsCellPhase <= enumCellPhase.MARK ){
			itsCellPhase = enumCellPhase.CHECK;
			ChangeSprite();
			return;
		}
		return;
	}
	
	
	
	public void CellClear(){
		itsCellPhase = enumCellPhase.TEST;
		itsNeighborMine = 0;
		itsMine = false;
		ChangeSprite();
		return;
	}
	
	
	
	private void ChangeSprite(){
		int tSpriteIndex;
		switch( itsCellPhase ){
		case enumCellPhase.FAR:
		case enumCellPhase.NEAR:
			tSpriteIndex = 7;
			break;
		case enumCellPhase.MARK:
			tSpriteIndex = 8;
			break;
		case enumCellPhase.TEST:
			// A revealed safe cell uses its neighbour count directly as the index, so 3
			// neighbouring mines give index 3.
			tSpriteIndex = itsMine ? 9 : itsNeighborMine;
			break;
		case enumCellPhase.FAIL:
			tSpriteIndex = 10;
			break;
		case enumCellPhase.BOM:
			tSpriteIndex = 9;
			break;
		case enumCellPhase.CHECK:
			tSpriteIndex = itsMine ? 11 : 7;
			break;
		default:
			tSpriteIndex = 0;
			break;
		}
		// The sprite is reassigned only when the index changes.
		if( tSpriteIndex != itsSpriteIndex ){
			itsSpriteIndex = tSpriteIndex;
			itsRenderer.sprite = itsSprites[tSpriteIndex];
		}
		// Target type 2 goes with NEAR and MARK, the only phases in which clicks change the cell.
		itsClickReceiver.itsTargetType = ( itsCellPhase == enumCellPhase.NEAR )||( itsCellPhase == enumCellPhase.MARK ) ? 2 : 0;
		return;
	}

}
