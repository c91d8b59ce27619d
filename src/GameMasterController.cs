/*
 * Runs a minesweeper-style game on an 18×18 grid of cells and lays out each round. A coroutine
 * steps the game through start, run, stop, standby and ending phases. Only the inner 16×16 cells
 * are played, and mines go only in the inner 14×14. That keeps every neighbour index used for
 * counting or opening inside the grid. Cells report back through CellMarked, CellOpend and
 * CellTested, and UI buttons call MineTest, RetartGame, GameSetting, ShowHelp and QuitGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameMasterController : MonoBehaviour {

	public GameObject itsFieldCell;
	public MessageFieldController itsMessageField;
	public Text itsMineRemainDisplay;
	public Text itsMarkCountDisplay;
	public UiButtonSwitcher itsTestButton;
	public UiButtonSwitcher itsRestartButton;
	public UiButtonSwitcher itsSettingButton;
	public UiButtonSwitcher itsHelpButton;
	public UiButtonSwitcher itsQuitButton;
	public SettingScreenController itsSettingScreen;
	public HelpScreenController itsHelpScreen;
	public AudioClip itsBeepSndClip;
	public float itsBeepSndVolume;
	public AudioClip itsStepSndClip;
	public float itsStepSndVolume;
	public AudioClip itsMarkSndClip;
	public float itsMarkSndVolume;
	public AudioClip itsMineSndClip;
	public float itsMineSndVolume1;
	public float itsMineSndVolume2;
	public AudioClip itsFailSndClip;
	public float itsFailSndVolume;


	private AudioSource itsAudio;
	private MouseClickDispatcher itsMouseClickDispatcher;
	private GameScoreManager itsGameScoreManager;

	/// <summary>
	/// Every grid table is row-major with index y*18+x, so moving one row changes the index by 18.
	/// </summary>
	private FieldCellController[] itsCellTable = new FieldCellController[18*18];
	/// <summary>
	/// This is true only for cells with x or y equal to 1 or 16, the edge of the playable 16×16
	/// area.
	/// </summary>
	private bool[] itsRimTable = new bool[18*18];
	/// <summary>
	/// This maps a playable index to a grid index offset by one row and one column, so entry 0 maps
	/// to 19.
	/// </summary>
	private int[] itsMapTable1 = new int[16*16];
	/// <summary>
	/// This maps a mine-area index to a grid index offset by two. For example, entry 0 maps to 38,
	/// whose neighbours 19 to 57 all lie in the playable area.
	/// </summary>
	private int[] itsMapTable2 = new int[14*14];
	private int[] itsNeighborMineTable = new int[18*18];
	/// <summary>
	/// This permutation of 0 to 195 is reshuffled every round, and its first entries choose the
	/// mine positions.
	/// </summary>
	private int[] itsRandomSeq = new int[14*14];

	private int itsMineRemain;
	private int itsMarkCount;

	private enumGamePhase itsGamePhase;
	private enumGameStatus itsGameStatus;
	/// <summary>
	/// CellTested sets this during MineTest when any marked cell held a mine.
	/// </summary>
	private bool itsTestFlag;
	private bool itsQuitRequest;


	private enum enumGamePhase {
		OPENING = 0,
		START = 1,
		RUN = 2,
		STOP = 3,
		STANDBY = 4,
		RESTART = 5,
		HELP = 6,
		ENDING = 7,
		QUIT = 8,
	}

	private enum enumGameStatus {
		UNKNOWN = 0,
		CLEAR = 1,
		FAIL = 2,
	}


	private void Awake() {
		itsAudio = GetComponent<AudioSource>();
		itsMouseClickDispatcher = GetComponent<MouseClickDispatcher>();
		itsGameScoreManager = GetComponent<GameScoreManager>();
		
		for( int i1 = 0;i1 < 18*18;i1++ ){
			int i2 = i1 % 18;
			int i3 = i1 / 18;
			// For x, |8.5−x| < 8 keeps x in 1 to 16, and |8.5−x| ≥ 7 then leaves only x = 1 or x =
			// 16.
			if( ( Mathf.Abs( 8.5f - i2 ) < 8.0f )&&( Mathf.Abs( 8.5f - i3 ) < 8.0f ) ){
				itsRimTable[i1] = ( Mathf.Abs( 8.5f - i2 ) >= 7.0f )||( Mathf.Abs( 8.5f - i3 ) >= 7.0f );
			}else{
				itsRimTable[i1] = false;
			}
		}
		for( int i1 = 0;i1 < 16*16;i1++ ){
			int i2 = i1 % 16;
			int i3 = i1 / 16;
			itsMapTable1[i1] = ( i3 + 1 )*18 + ( i2 + 1 );
		}
		for( int i1 = 0;i1 < 14*14;i1++ ){
			int i2 = i1 % 14;
			int i3 = i1 / 14;
			itsMapTable2[i1] = ( i3 + 2 )*18 + ( i2 + 2 );
			itsRandomSeq[i1] = i1;
		}
		return;
	}
	
	
	
	private IEnumerator Start(){
		// construct
		for( int i1 = 0;i1 < 18*18;i1++ ){
			int i2 = i1 % 18;
			int i3 = i1 / 18;
			// Cells sit one unit apart, offset by 11.5 in x and 8.5 in y. The name holds x and y
			// as two digits each, so x 3, y 12 gives FieldCell_0312.
			var tTarget = Instantiate( itsFieldCell, new Vector3( i2 - 11.5f, i3 - 8.5f, 0 ), Quaternion.identity );
			tTarget.name = "FieldCell_" + i2.ToString( "D2" ) + i3.ToString( "D2" );
			itsCellTable[i1] = tTarget.GetComponent<FieldCellController>();
			itsCellTable[i1].Setup( this, i1 );
		}		
		// initialize
		itsMineRemainDisplay.text = "";
		itsMarkCountDisplay.text = "";
		itsSettingButton.SetInteractable(true);
		itsHelpButton.SetInteractable(true);
		itsQuitButton.SetInteractable(true);
		itsMouseClickDispatcher.SetActive(true);
		// standby
		yield return new WaitForSeconds(0.5f);
		while( itsGamePhase != enumGamePhase.ENDING ){
			// start
			itsGamePhase = enumGamePhase.START;
			GameInitialise();
			itsGameScoreManager.StartGame();
			itsTestButton.SetInteractable(true);
			// run
			itsGamePhase = enumGamePhase.RUN;
			// This checks ten times a second until a cell report sets CLEAR or FAIL, or a quit is
			// requested.
			while( itsGameStatus == enumGameStatus.UNKNOWN ){
				if( itsQuitRequest ){ break; }
				yield return new WaitForSeconds(0.1f);
			}
			itsTestButton.SetInteractable(false);
			// A quit during a run skips StopGame, so that run never updates the high score.
			if( itsQuitRequest ){
				itsGamePhase = enumGamePhase.ENDING;
			}else{
				// stop
				itsGameScoreManager.StopGame();
				itsGamePhase = enumGamePhase.STOP;
				yield return new WaitForSeconds(1.0f);
				GameTerminate();
				itsRestartButton.SetInteractable(true);
				itsAudio.PlayOneShot( itsBeepSndClip, itsBeepSndVolume );
				itsGamePhase = enumGamePhase.STANDBY;
				// This waits until RetartGame changes the phase to RESTART, or until a quit is
				// requested.
				while( itsGamePhase == enumGamePhase.STANDBY ){
					if( itsQuitRequest ){
						itsGamePhase = enumGamePhase.ENDING;
						break;
					}
					yield return new WaitForSeconds(0.1f);
				}
				itsRestartButton.SetInteractable(false);
				if( itsGamePhase == enumGamePhase.RESTART ){
					// restart
					yield return new WaitForSeconds(0.4f);
				}
				// cleanup
				itsMessageField.SetMessage("");
			}
		}
		// finalise
		itsMouseClickDispatcher.SetActive(false);
		itsGameScoreManager.ResetScore();
		itsTestButton.SetInteractable(false);
		itsRestartButton.SetInteractable(false);
		itsSettingButton.SetInteractable(false);
		itsHelpButton.SetInteractable(false);
		itsQuitButton.SetInteractable(false);
		yield return new WaitForSeconds(0.1f);
		GameCleanup();
		itsMessageField.SetMessage("Bye");
		yield return new WaitForSeconds(0.1f);
		// quit
		itsGamePhase = enumGamePhase.QUIT;
		if( Application.isEditor ){ print("QUIT"); } else { Application.Quit(); }
	}
	
	
	
	private void GameInitialise(){
		const int tMineCount = 25;
		itsGameStatus = enumGameStatus.UNKNOWN;
		// Each position is swapped with a random one, and a draw equal to the position is replaced
		// by the last index. Swapping keeps the table a permutation, so the first tMineCount
		// entries are distinct.
		for( int i1 = 0;i1 < 14*14;i1++ ){
			int i2 = Random.Range( 0, 14*14 - 1 );
			if( i2 == i1 ){ i2 = 14*14 - 1; }
			int i3 = itsRandomSeq[i1];
			itsRandomSeq[i1] = itsRandomSeq[i2];
			itsRandomSeq[i2] = i3;
		}
		for( int i1 = 0;i1 < 16*16;i1++ ){
			int i2 = itsMapTable1[i1];
			// Edge cells reset as NEAR and inner cells as FAR; the frame outside the playable area
			// is never reset.
			itsCellTable[i2].ResetCell( itsRimTable[i2] );
		}
		for( int i1 = 0;i1 < 18*18;i1++ ){
			itsNeighborMineTable[i1] = 0;
		}
		for( int i1 = 0;i1 < tMineCount;i1++ ){
			// Each mine adds one to all eight of its neighbours. Counts for frame cells are filled
			// in too but never passed to any cell.
			int i2 = itsMapTable2[itsRandomSeq[i1]];
			itsCellTable[i2].SetMine();
			itsNeighborMineTable[i2 - 19]++;
			itsNeighborMineTable[i2 - 18]++;
			itsNeighborMineTable[i2 - 17]++;
			itsNeighborMineTable[i2 - 1]++;
			itsNeighborMineTable[i2 + 1]++;
			itsNeighborMineTable[i2 + 17]++;
			itsNeighborMineTable[i2 + 18]++;
			itsNeighborMineTable[i2 + 19]++;
		}
		for( int i1 = 0;i1 < 16*16;i1++ ){
			int i2 = itsMapTable1[i1];
			itsCellTable[i2].SetNeighborMine(itsNeighborMineTable[i2]);
		}
		itsMineRemain = tMineCount;	
		itsMineRemainDisplay.text = itsMineRemain.ToString();
		itsMarkCount = 0;
		itsMarkCountDisplay.text = itsMarkCount.ToString();
		return;
	}



	private void GameTerminate(){
		for( int i1 = 0;i1 < 16*16;i1++ ){
			int i2 = itsMapTable1[i1];
			// Each cell that is still unresolved is switched to show whether it held a mine.
			itsCellTable[i2].CellCheck();
		}
		return;
	}



	private void GameCleanup(){
		for( int i1 = 0;i1 < 16*16;i1++ ){
			int i2 = itsMapTable1[i1];
			itsCellTable[i2].CellClear();
		}
		return;
	}



	public void MineTest(){
		if( itsGamePhase == enumGamePhase.RUN ){
			itsTestFlag = false;
			// This visits all 324 cells, but only MARK cells react. Each one calls CellTested
			// before BreakMine scores the whole batch.
			foreach( var tCell in itsCellTable ){
				tCell.CellTest();
			}
			itsGameScoreManager.BreakMine();
			// The mine sound plays if at least one tested mark was a mine, otherwise the fail
			// sound.
			if( itsTestFlag ){
				itsAudio.PlayOneShot( itsMineSndClip, itsMineSndVolume1 );
			}else{
				itsAudio.PlayOneShot( itsFailSndClip, itsFailSndVolume );
			}
		}
		return;
	}



	public void RetartGame(){
		// This is honoured only in standby. The Start coroutine then waits 0.4 seconds before
		// laying out the next round.
		if( itsGamePhase == enumGamePhase.STANDBY ){
			itsGamePhase = enumGamePhase.RESTART;
		}
		return;
	}



	public void GameSetting(){
		itsSettingScreen.OpenSetting();
		return;
	}

	
	
	public void ShowHelp(){
		itsHelpScreen.OpenHelp();
		return;
	}
		
	
	
	public void QuitGame(){
		itsQuitRequest = true;
		return;
	}
	
	
	
	public void CellMarked( int theCell, bool theValue ){
		if( theValue ){ itsMarkCount ++; } else { itsMarkCount --; }
		itsMarkCountDisplay.text = itsMarkCount.ToString();
		itsAudio.PlayOneShot( itsMarkSndClip, itsMarkSndVolume );
		return;
	}



	public void CellOpend( int theCell, bool theResult ){
		// This opens the four orthogonal neighbours and turns any FAR ones NEAR. For example, cell
		// 19 touches 1, 18, 20 and 37; the first two are frame cells, where OpenNeighbor does
		// nothing.
		itsCellTable[theCell-18].OpenNeighbor();
		itsCellTable[theCell-1].OpenNeighbor();
		itsCellTable[theCell+1].OpenNeighbor();
		itsCellTable[theCell+18].OpenNeighbor();
		// Stepping on a mine ends the round as FAIL and zeroes the score before StopGame runs, so
		// a failed round cannot raise the high score.
		if( theResult ){
			itsMineRemain--;
			itsMineRemainDisplay.text = itsMineRemain.ToString();
			itsGameStatus = enumGameStatus.FAIL;
			itsGameScoreManager.ResetScore();
			itsMessageField.SetMessage("Oops!");
			itsAudio.PlayOneShot( itsMineSndClip, itsMineSndVolume2 );
		}else{
			itsGameScoreManager.CountStep();
			itsAudio.PlayOneShot( itsStepSndClip, itsStepSndVolume );
		}
		return;
	}



	public void CellTested( int theCell, bool theResult ){
		itsCellTable[theCell-18].OpenNeighbor();
		itsCellTable[theCell-1].OpenNeighbor();
		itsCellTable[theCell+1].OpenNeighbor();
		itsCellTable[theCell+18].OpenNeighbor();
		if( theResult ){
			itsTestFlag = true;
			itsMineRemain--;
			itsMineRemainDisplay.text = itsMineRemain.ToString();
			// The round is won once itsMineRemain counts down from 25 to 0.
			if( itsMineRemain < 1 ){
				itsGameStatus = enumGameStatus.CLEAR;
			}
		}
		itsGameScoreManager.CountMine( theResult );
		// The tested cell has left MARK, so the mark count drops whether or not it held a mine.
		itsMarkCount--;
		itsMarkCountDisplay.text = itsMarkCount.ToString();
		return;
	}

}
