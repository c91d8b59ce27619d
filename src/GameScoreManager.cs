/*
 * Keeps the step, mine, total and high scores for GameMasterController and shows each in its own
 * Text field. The total is the step score plus the mine score, never below zero. Start loads the
 * high score from UserDataManager, falling back to PlayerPrefs. It is saved as a two-byte record
 * whenever a stopped game beats it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameScoreManager : MonoBehaviour {

	public Text itsStepScoreDisplay;
	public Text itsMineScoreDisplay;
	public Text itsTotalScoreDisplay;
	public Text itsHighScoreDisplay;


	private UserDataManager itsUserData;
	private int itsStepScore;
	private int itsMineScore;
	private int itsTotalScore;
	private int itsHighScore;
	private int itsMineCount;

	private const string itsPrefsKey = "UserPrefs_ScoreRecord";


	private void Start(){
		itsUserData = GetComponent<UserDataManager>();
		byte[] tData = itsUserData.ReadBytes();
		// If there is no user data, the PlayerPrefs value is used and copied into a new record. A
		// record of any other length resets the high score to zero.
		if( tData != null ){
			if( 2 == tData.Length ){
				itsHighScore = BitArreyUtil.GetInt( tData, 0, 14 );
			}else{
				itsHighScore = 0;
				SaveRecord();
			}
		}else{
			itsHighScore = PlayerPrefs.GetInt( itsPrefsKey, 0 );
			SaveRecord();
		}
		itsStepScoreDisplay.text = itsStepScore.ToString();
		itsMineScoreDisplay.text = itsMineScore.ToString();
		itsTotalScoreDisplay.text = itsTotalScore.ToString();
		itsHighScoreDisplay.text = itsHighScore.ToString();
		return;
	}
	
	
	
	private void SaveRecord(){
		byte[] tData = new byte[2];
		// The score is written with the same BitArreyUtil arguments (0, 14) that Start reads it
		// with.
		BitArreyUtil.SetInt( tData, 0, 14, itsHighScore );
		BitArreyUtil.SetInt( tData, 14, 2, 0 );
		itsUserData.WriteBytes( tData );
		return;
	}
	
	
	
	public void StartGame(){
		itsMineCount = 0;
		// Each safe step costs 3, so 768 allows 256 steps before the step score reaches zero.
		itsStepScore = 768;
		itsMineScore = 0;
		itsTotalScore = itsStepScore;
		itsStepScoreDisplay.text = itsStepScore.ToString();
		itsMineScoreDisplay.text = itsMineScore.ToString();
		itsTotalScoreDisplay.text = itsTotalScore.ToString();
		return;
	}



	public void StopGame(){
		if( itsHighScore < itsTotalScore ){
			itsHighScore = itsTotalScore;
			SaveRecord();
			itsHighScoreDisplay.text = itsHighScore.ToString();
		}
		return;
	}



	public void CountStep(){
		itsStepScore -= 3;
		// The total is clamped at zero, but the step score itself can go negative.
		itsTotalScore = Mathf.Max( itsStepScore + itsMineScore, 0 );
		itsStepScoreDisplay.text = itsStepScore.ToString();
		itsTotalScoreDisplay.text = itsTotalScore.ToString();
		return;
	}



	public void CountMine( bool theHitFlag ){
		if( theHitFlag ){
			itsMineCount ++;
		}else{
			itsMineCount --;
		}
		return;
	}



	public void BreakMine(){
		if( 0 < itsMineCount ){
			// itsMineCount is hits minus misses in one test. For example, 3 hits and 1 miss give
			// +4, and 0 hits and 2 misses give −4.
			itsMineScore += itsMineCount*itsMineCount;
		}else{
			itsMineScore -= itsMineCount*itsMineCount;
		}
		itsTotalScore = Mathf.Max( itsStepScore + itsMineScore, 0 );
		itsMineScoreDisplay.text = itsMineScore.ToString();
		itsTotalScoreDisplay.text = itsTotalScore.ToString();
		itsMineCount = 0;
		return;
	}


	
	public void ResetScore(){
		itsStepScore = 0;
		itsMineScore = 0;
		itsTotalScore = 0;
		itsStepScoreDisplay.text = itsStepScore.ToString();
		itsMineScoreDisplay.text = itsMineScore.ToString();
		itsTotalScoreDisplay.text = itsTotalScore.ToString();
		return;
	}

}
