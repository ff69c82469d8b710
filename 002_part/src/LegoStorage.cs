/*
 * Debug buttons that start a load or save operation through Storage, and log the XOR-decrypted
 * form of the text typed into the field.
 */
using UnityEngine;

public class LegoStorage : MonoBehaviour {

	string s = "";	

	void OnGUI()
	{		
		if(GUILayout.Button("load"))
			ExecuteOperation(new StorageOperation.SimpleLoadGame());
		
		if(GUILayout.Button("save"))
			ExecuteOperation(new StorageOperation.SimpleSaveGame());
		
			s = GUILayout.TextField(s);
			
		if(GUILayout.Button("decrypt"))
			Debug.Log(LegoUtilities.XORDecrypt(s));
			
			
		if(GUILayout.Button("test"))
		{
			
		}
		
	}
	
	
	
	void ExecuteOperation(StorageOperation.Operation o)
	{	
		// OnOperationExecuted is passed in as the completion callback.
		Storage.Execute(o, OnOperationExecuted);
	}
	
	
	void OnOperationExecuted(StorageOperation.Operation o)
	{
	}
}
