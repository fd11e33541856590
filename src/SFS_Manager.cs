/*
 * Registers a new account on a SmartFoxServer by chaining callbacks: it connects to
 * ServerIP:ServerPort, logs in to ZoneName with an empty name and password, then sends the sign-up
 * extension command carrying the configured credentials and starting balances, and logs the
 * server's reply. Each step is started from the handler of the one before, so the order connect,
 * login, sign-up is fixed by the events.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

public class SFS_Manager : MonoBehaviour {
	private SmartFox sfs;
	public string ServerIP = "127.0.0.1";
	public int ServerPort = 9933;
	public string ZoneName = "BasicExamples";
	public string UserName = string.Empty;
	public string Password = string.Empty;
	public string Email = "player@mail.example";
	
	private string CMD_Signup = "$SignUp.Submit";

	void Start () {
		this.sfs = new SmartFox ();
		// With thread-safe mode on, events are queued and only dispatched when ProcessEvents runs,
		// which FixedUpdate does, so every handler below runs on the Unity main thread.
		this.sfs.ThreadSafeMode = true;
		this.sfs.AddEventListener (SFSEvent.CONNECTION, OnConnection);
		this.sfs.AddEventListener (SFSEvent.LOGIN, OnLogin);
		this.sfs.AddEventListener (SFSEvent.LOGIN_ERROR, OnLoginError);
		this.sfs.AddEventListener (SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		this.sfs.Connect (ServerIP, ServerPort);
	}
	void OnConnection(BaseEvent e)
	{
		if ((bool)e.Params["success"]) {
						Debug.Log ("Successfully Connected!");
			sfs.Send (new Sfs2X.Requests.LoginRequest (string.Empty, string.Empty, ZoneName));
				
				} else {
						Debug.Log ("Connection Failed!");
				}
	}
	void OnLogin(BaseEvent e)
	{
		Debug.Log ("Logged In: " + e.Params ["user"]);
		ISFSObject parameters = new SFSObject ();
		parameters.PutUtfString ("username", UserName);
		parameters.PutUtfString ("password", Password);
		parameters.PutUtfString ("email", Email);
		//New Players
		parameters.PutUtfString ("money", "10000");
		parameters.PutUtfString ("golds", "0");
		parameters.PutUtfString ("trophies", "10");
		parameters.PutUtfString ("extra_card_conversion", "0");
		parameters.PutUtfString ("extra_time", "0");
		parameters.PutUtfString ("extra_move_undo", "0");
		sfs.Send (new Sfs2X.Requests.ExtensionRequest (CMD_Signup, parameters));
	}
	void OnLoginError(BaseEvent e)
	{
		Debug.Log ("Login error: (" + e.Params ["errorCode"] + "): " + e.Params ["errorMessage"]);
	}
	void OnExtensionResponse(BaseEvent e)
	{
		Debug.Log ("response coming");
		string cmd = (string)e.Params ["cmd"];
		ISFSObject param = (SFSObject)e.Params ["params"];
		//Signup Extension
		if (cmd == CMD_Signup) {
			if (param.ContainsKey ("errorMessage")) {
				Debug.Log ("Signup Error: " + param.GetUtfString ("errorMessage"));
			}
			if (param.ContainsKey ("success")) {
					Debug.Log ("Signup Successful");
			}
		}
	}
	void FixedUpdate () {
		this.sfs.ProcessEvents ();
	}
	void OnApplicationQuit()
	{
		if (this.sfs.IsConnected) {
			this.sfs.Disconnect();		
				}
	}
}
