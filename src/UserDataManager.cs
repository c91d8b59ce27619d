using UnityEngine;
using System.IO;

/// <summary>
/// Keeps the user's save record as a small binary file under the persistent data path, apart from
/// PlayerPrefs.
/// </summary>
public class UserDataManager : MonoBehaviour {

	private const string itsFileName = "UserData.dat";


	/// <summary>
	/// The saved record, or null when none was ever saved.
	/// </summary>
	public byte[] ReadBytes(){
		string tPath = Path.Combine( Application.persistentDataPath, itsFileName );
		return File.Exists( tPath ) ? File.ReadAllBytes( tPath ) : null;
	}



	public void WriteBytes( byte[] theData ){
		Directory.CreateDirectory( Application.persistentDataPath );
		File.WriteAllBytes( Path.Combine( Application.persistentDataPath, itsFileName ), theData );
		return;
	}

}
