/*
 * Callback objects for App42 SDK requests, one class per kind of response, each turning a service
 * result into a call on the CloudServices component or the GameManagerNew singleton. The outer
 * class is a factory: each getter builds a new callback, keeps it in its matching field and
 * returns it, so a field holds only the latest object of that kind. Callbacks given a GameObject
 * look up CloudServices on it when the response arrives, so that object must carry the component
 * by then. Score callbacks pick score-list entries by fixed position, and several callbacks chain
 * into further requests through CloudServices.
 */
using UnityEngine;
using System.Collections;
using com.shephertz.app42.paas.sdk.csharp;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp.game;
using System.Collections.Generic;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System;
using com.shephertz.app42.paas.sdk.csharp.user;
using com.shephertz.app42.paas.sdk.csharp.upload;

public class AppWarpServiceCallBacks
{
		/// <summary>
		/// Each of these fields holds the last callback its getter built; CloudServices makes a new
		/// factory for every request, so in practice each field holds at most one object.
		/// </summary>
		private UserServiceCallback US_Callback;
		private GetUserByRoleCallback GUSBR_Callback;
		private AuthenticateUserCallback AU_Callback;
		private GetUserMoneyCallback UM_Callback;
		private SetUserScoreCallback SUS_Callback;
		private CreateUserCallback CU_Callback;
		private GetPlayerDPCallback PD_Callback;

		/// <summary>
        /// Gets the player dp callback object.
        /// </summary>
        /// <returns>The player dp callback object.</returns>
        /// <param name="CallbackRspnsHldr">Callback rspns holder.</param>
		public GetPlayerDPCallback getPlayerDpCallbackObject(GameObject CallbackRspnsHldr)
		{
			PD_Callback= new GetPlayerDPCallback (CallbackRspnsHldr);
			return PD_Callback;
		}

		/// <summary>
		/// Gets the create user callback object.
		/// </summary>
		/// <returns>The create user callback object.</returns>
		/// <param name="CallbackRspnsHldr">Callback rspns holder.</param>
		public CreateUserCallback getCreateUserCallbackObject(GameObject CallbackRspnsHldr)
		{
			CU_Callback= new CreateUserCallback (CallbackRspnsHldr);
			return CU_Callback;
		}

		/// <summary>
		/// Gets the user money callback object.
		/// </summary>
		/// <returns>The user money callback object.</returns>
		/// <param name="CalbckRspnsHldr">Calbck rspns holder.</param>
		public GetUserMoneyCallback getUserMoneyCallbackObject(GameObject CalbckRspnsHldr,string mode)
		{
			UM_Callback= new GetUserMoneyCallback (CalbckRspnsHldr,mode);
			return UM_Callback;
		}
		/// <summary>
		/// Overload for the Set modes: score is the value written back to the score entry once its
		/// id is known; the two-argument form leaves it at 0.
		/// </summary>
		public GetUserMoneyCallback getUserMoneyCallbackObject(GameObject CalbckRspnsHldr,string mode,double score)
		{
			UM_Callback= new GetUserMoneyCallback (CalbckRspnsHldr,mode,score);
			return UM_Callback;
		}

		public UserServiceCallback getUserServiceCallbackObject(string username,string password,GameObject CallBackRspnsHldr)
		{
			US_Callback = new UserServiceCallback(username,password,CallBackRspnsHldr);
			return US_Callback;
		}

		public GetUserByRoleCallback getUserByRoleServiceCallbackObject()
		{
			GUSBR_Callback = new GetUserByRoleCallback();
			return GUSBR_Callback;
		}

		public AuthenticateUserCallback getAuthenticateUserCallbackObject(GameObject CallbackRspnceHldr)
		{
			AU_Callback = new AuthenticateUserCallback(CallbackRspnceHldr);
			return AU_Callback;
		}

		public SetUserScoreCallback getSetUserScoreCallbackObject()
		{
			SUS_Callback = new SetUserScoreCallback();
			return SUS_Callback;
		}

		/// <summary>
		/// The handler is taken as object and cast inside the callback; CloudServices passes itself
		/// here.
		/// </summary>
		public SetChokerInappsCallback getSetChokerInappsCallback(object CallbackResponseHandler)
		{
			return new SetChokerInappsCallback (CallbackResponseHandler);
		}

		public GetChokerInappsCallback getChokerInappsCallbackObjects()
		{
			return new GetChokerInappsCallback ();
		}

		public class SetChokerInappsCallback : App42CallBack
		{
			private CloudServices _CallbackResponseHandler;
			public SetChokerInappsCallback (object cbRH)
			{
				// The as cast yields null for a handler that is not a CloudServices, and OnSuccess
				// then has nothing to report the save to.
				_CallbackResponseHandler = cbRH as CloudServices;
			}

			public void OnException (System.Exception ex)
			{

			}

			public void OnSuccess (object response)
			{
				Storage storageResponse = (Storage)response;
				IList<Storage.JSONDocument> jsonDocList = storageResponse.GetJsonDocList ();
				for (int i = 0; i < jsonDocList.Count; i++) {
					Debug.Log ("objectId is " + jsonDocList [i].GetDocId ());
				}

				// Reached at the end of user creation, after the default JSON document is
				// inserted; CloudServices passes the news on to GameManagerNew.
				_CallbackResponseHandler.PlayerDataSavedInDatabase ();
			}
		}

		public class GetChokerInappsCallback : App42CallBack
		{
			public GetChokerInappsCallback (){}

			public void OnException (System.Exception ex)
			{

			}

			/// <summary>
			/// Parses every returned document and reads its five purchase counters; the values are
			/// written to the log and not passed on.
			/// </summary>
			public void OnSuccess (object response)
			{
				Storage storageResponse = (Storage)response;
				IList<Storage.JSONDocument> jsonDocList = storageResponse.GetJsonDocList ();
				for (int i = 0; i < jsonDocList.Count; i++) {
					string jsonDocument = jsonDocList [i].GetJsonDoc ();

					JObject jsonObject = new JObject ();
					// The empty JObject made on the line above is replaced at once by the parsed
					// one.
					jsonObject = SimpleJSON.JObject.Parse (jsonDocument);

					string chokerGolds = jsonObject ["ChokerGolds"].ToString ();
					string chokerTrophies = jsonObject ["ChokerTrophies"].ToString ();
					string chokerExtraTime = jsonObject ["ChokerExtraTime"].ToString ();
					string chokerExtraCardConversion = jsonObject ["ChokerExtraCardConversion"].ToString ();
					string chokerExtraMoveUndo = jsonObject ["ChokerExtraMoveUndo"].ToString ();


					Debug.Log (jsonDocument);
					Debug.Log (chokerGolds);
					Debug.Log (chokerTrophies);
					Debug.Log (chokerExtraTime);
					Debug.Log (chokerExtraCardConversion);
					Debug.Log (chokerExtraMoveUndo);
				}
			}
		}

	public class GetPlayerDPCallback : App42CallBack
	{
		private GameObject CallbackRspnsHldr;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+GetPlayerDPCallback"/> class.
        /// </summary>
        /// <param name="CallbckRspnsHolder">Callbck rspns holder.</param>
		public GetPlayerDPCallback(GameObject CallbckRspnsHolder)
		{
			CallbackRspnsHldr = CallbckRspnsHolder;
		}

		public void OnException (System.Exception ex)
		{

		}

		public void OnSuccess(object response)
		{
			Upload uploadObj = (Upload)response;
			string ps=string.Empty;
			// Takes the URL of the first file the user uploaded; the list must hold at least one
			// file, or indexing fails before the handler is reached.
			ps = uploadObj.GetFileList()[0].url;
			CallbackRspnsHldr.GetComponent<CloudServices> ().GetPlayerDPResponse (ps);
        }
	}//end

	public class CreateUserCallback: App42CallBack
	{
		private GameObject CallbackRspnsHldr;

		/// <summary>
		/// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+CreateUserCallback"/> class.
		/// </summary>
		/// <param name="CallbckRspnsHolder">Callbck rspns holder.</param>
		public CreateUserCallback(GameObject CallbckRspnsHolder)
		{
			CallbackRspnsHldr = CallbckRspnsHolder;
		}

		/// <summary>
		/// Any failure in the creation chain lands here, including the later score saves, since
		/// CloudServices reuses this callback for each of them; the login panel then shows its
		/// invalid label.
		/// </summary>
		public void OnException (System.Exception ex)
		{
			Singleton<GameManagerNew>.instance.LoginFailed ();
			Singleton<GameManagerNew>.instance.CurrentSceneReference.GetComponent<PlayButtonSceneManager> ().LoginPanelReference.GetComponent<LoginPanelManager> ().SetInvalidLabel (true);
		}

		public void OnSuccess(object response)
		{
			// CloudServices advances its own step counter on each call, so this same callback
			// drives the next save in the sequence.
			CallbackRspnsHldr.GetComponent<CloudServices> ().CreateUserCallbackResponse ();
		}
	}//end

    /// <summary>
    /// Set user score callback.
    /// </summary>
    public class SetUserScoreCallback : App42CallBack
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+SetUserScoreCallback"/> class.
        /// </summary>
        public SetUserScoreCallback()
        {
        }

        public void OnException(System.Exception ex)
        {
        }

		public void OnSuccess(object response)
		{
			Game gameObj = (Game)response;
			// Any successful score edit triggers a player refresh; the returned Game object is not
			// examined.
			Singleton<GameManagerNew>.instance.PopulatePlayer ();
		}//end  OnSuccess
    }//end

    public class GetUserMoneyCallback : App42CallBack
	{
		private GameObject CalbckRspnsHldr;
		/// <summary>
		/// Defaults to GetScore, but both constructors overwrite it with the caller's mode.
		/// </summary>
		private string mode="GetScore";
		private double scoreToBeUsed;
        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+GetUserMoneyCallback"/> class.
        /// </summary>
        /// <param name="CalbckRspnsHolder">Calbck rspns holder.</param>
		public GetUserMoneyCallback (GameObject CalbckRspnsHolder,string m)
		{
			CalbckRspnsHldr = CalbckRspnsHolder;
			mode = m;
		}
        public GetUserMoneyCallback(GameObject CalbckRspnsHolder, string m,double score)
        {
            CalbckRspnsHldr = CalbckRspnsHolder;
            mode = m;
            scoreToBeUsed = score;
        }

		public void OnException (System.Exception ex)
		{
		}

		public void OnSuccess(object response)
		{
			Game gameObj=(Game)response;

			// Money, golds and level are read by position: entries 0, 1 and 2 of the user's score
			// list. Example: mode SetGolds with score 250 takes the id of entry 1 and asks
			// CloudServices to edit that entry to 250.
			if (mode.Equals ("GetScore")) {
				double tempScore = gameObj.GetScoreList () [0].value;
				CalbckRspnsHldr.GetComponent<CloudServices>().GetChokerMoneyResponse (tempScore);
			}
			else if (mode.Equals ("SetScore")) {
				string scoreId = gameObj.GetScoreList () [0].scoreId;
				CalbckRspnsHldr.GetComponent<CloudServices> ().SetChokerMoneyResponse (scoreId, scoreToBeUsed);
			}

			// Three separate if/else pairs, but each branch tests a different string, so at most
			// one runs; an unknown mode does nothing.
			if (mode.Equals ("GetGolds")) {
				double ChokerGolds = gameObj.GetScoreList () [1].value;
				// The value arrives as a double and the cast truncates toward zero for the golds
				// count, so 120.9 becomes 120.
				CalbckRspnsHldr.GetComponent<CloudServices>().GetChokerGoldsResponse ((int)ChokerGolds);
			}
			else if (mode.Equals ("SetGolds")) {
				string scoreId = gameObj.GetScoreList () [1].scoreId;
				CalbckRspnsHldr.GetComponent<CloudServices> ().SetChokerGoldsResponse (scoreId, scoreToBeUsed);
			}

			if (mode.Equals ("GetLevel")) {
				double ChokerLevel = gameObj.GetScoreList () [2].value;
				CalbckRspnsHldr.GetComponent<CloudServices>().GetChokerLevelResponse(ChokerLevel);
			}
			else if (mode.Equals ("SetLevel")) {
				string scoreId = gameObj.GetScoreList () [2].scoreId;
				CalbckRspnsHldr.GetComponent<CloudServices> ().SetChokerLevelResponse (scoreId, scoreToBeUsed);
			}
		}// end  OnSuccess
	}// enc class


	public class UserServiceCallback : App42CallBack
	{
		private string username;
		private string password;
		private GameObject CallbackResponseHldr;
        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+UserServiceCallback"/> class.
        /// </summary>
        /// <param name="usern">Usern.</param>
        /// <param name="pwd">Pwd.</param>
        /// <param name="CallBckRspnsHldr">Call BCK rspns holder.</param>
		public UserServiceCallback(string usern,string pwd,GameObject CallBckRspnsHldr)
		{
			username = usern;
			password = pwd;
			CallbackResponseHldr = CallBckRspnsHldr;
		}

		/// <summary>
		/// Failure of this first request rejects the login at once with false, skipping
		/// authentication.
		/// </summary>
		public void OnException(System.Exception ex)
		{
			CallbackResponseHldr.GetComponent<CloudServices>().CredentialValidationResponse (false);
		}

		/// <summary>
		/// On success the stored credentials go to ValidateUser, which starts an Authenticate
		/// request whose result comes back through AuthenticateUserCallback.
		/// </summary>
		public void OnSuccess(object response) 
		{
			User userObj = (User)response;
			// The password is checked by the user service, never read back from the profile.
			CallbackResponseHldr.GetComponent<CloudServices>().ValidateUser (username, password);
		}// end  OnSuccess
	}

	public class AuthenticateUserCallback : App42CallBack
    {
        private GameObject CallbackResponseHldr;
        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+AuthenticateUserCallback"/> class.
        /// </summary>
        /// <param name="CallBckRspnsHldr">Call BCK rspns holder.</param>
        public AuthenticateUserCallback(GameObject CallBckRspnsHldr)
		{
			CallbackResponseHldr = CallBckRspnsHldr;
		}

		public void OnException(System.Exception ex)
		{
			CallbackResponseHldr.GetComponent<CloudServices>().CredentialValidationResponse (false);
		}

		public void OnSuccess(object response) 
		{
			User userObj = (User)response;
			// Success forwards true to CloudServices, which hands it to GameManagerNew; the
			// failure path above forwards false.
			CallbackResponseHldr.GetComponent<CloudServices>().CredentialValidationResponse (true);
		}// end  OnSuccess
	}

	public class GetUserByRoleCallback : App42CallBack
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="AppWarpServiceCallBacks+GetUserByRoleCallback"/> class.
        /// </summary>
		public GetUserByRoleCallback()
		{
		}

		public void OnException(System.Exception ex)
		{

		}

		/// <summary>
		/// Nothing is reported back on success or failure.
		/// </summary>
		public void OnSuccess(object response)
		{
			Game gameObj=(Game)response;
		}
	}// end class
}
