// Stand-in for the App42 cloud SDK (com.shephertz.app42.paas.sdk.csharp): users, score board, JSON storage and uploads kept in one file in the user's local application data folder, as the cloud keeps them across runs of the game; an asynchronous call is answered to its callback on the next frame, as the SDK answers from outside the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.log;
using com.shephertz.app42.paas.sdk.csharp.storage;
using com.shephertz.app42.paas.sdk.csharp.upload;
using com.shephertz.app42.paas.sdk.csharp.user;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp
{
    public interface App42CallBack
    {
        void OnSuccess(object response);
        void OnException(Exception ex);
    }

    /// <summary>
    /// Carries only a message here, unlike the SDK's App42Exception, which also gives HTTP and
    /// App42 error codes through GetHttpErrorCode and GetAppErrorCode.
    /// </summary>
    public class App42Exception : Exception
    {
        public App42Exception(string message) : base(message) { }
    }

    public static class App42Log
    {
        public static bool debug;
        /// <summary>
        /// Nothing here reads the flag, so turning it on logs nothing, unlike the SDK, which then
        /// logs its requests and responses.
        /// </summary>
        public static void SetDebug(bool on) { debug = on; }
    }

    public class ServiceAPI
    {
        public readonly string apiKey, secretKey;
        /// <summary>
        /// The keys are stored but never checked, so any pair works here, while the cloud rejects
        /// requests made with keys it does not know.
        /// </summary>
        public ServiceAPI(string apiKey, string secretKey) { this.apiKey = apiKey; this.secretKey = secretKey; App42StandIn.Load(); }
        public UserService BuildUserService() { return new UserService(); }
        public ScoreBoardService BuildScoreBoardService() { return new ScoreBoardService(); }
        public StorageService BuildStorageService() { return new StorageService(); }
        public UploadService BuildUploadService() { return new UploadService(); }
        public LogService BuildLogService() { return new LogService(); }
    }

    /// <summary>The cloud shared by every service, read from its file when the services are built and written at each change. Test hooks: Reset(), AddUpload().</summary>
    public static class App42StandIn
    {
        internal static Dictionary<string, User> users = new Dictionary<string, User>();
        internal static List<Game.Score> scores = new List<Game.Score>();
        internal static List<Storage.JSONDocument> documents = new List<Storage.JSONDocument>();
        internal static List<Upload.File> files = new List<Upload.File>();
        private static int nextId;
        private static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Choker.App42.json");
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        private class Saved
        {
            public Dictionary<string, User> users; public List<Game.Score> scores; public List<Storage.JSONDocument> documents; public List<Upload.File> files; public int nextId;
        }

        /// <summary>Test hook: forgets every user, score, document and file, and keeps the store in memory only (no file).</summary>
        public static void Reset()
        {
            users.Clear(); scores.Clear(); documents.Clear(); files.Clear(); nextId = 0; file = null;
        }

        internal static void Load()
        {
            if (file == null || !File.Exists(file)) return;
            Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), options);
            users = saved.users; scores = saved.scores; documents = saved.documents; files = saved.files; nextId = saved.nextId;
        }

        internal static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(new Saved { users = users, scores = scores, documents = documents, files = files, nextId = nextId }, options));
        }

        /// <summary>Test hook: stores a file for a user, as an upload would.</summary>
        public static void AddUpload(string userName, string fileName, string url)
        {
            files.Add(new Upload.File { userName = userName, name = fileName, url = url });
        }

        internal static string NewId() { return (++nextId).ToString("x8"); }

        internal static void Answer(App42CallBack callBack, Func<object> work)
        {
            Engine.NextFrame(() =>
            {
                object response;
                try { response = work(); }
                catch (App42Exception ex) { callBack.OnException(ex); return; }
                callBack.OnSuccess(response);
            });
        }

    }
}

namespace com.shephertz.app42.paas.sdk.csharp.user
{
    public class User
    {
        [JsonInclude] internal string userName, password, email;
        [JsonInclude] internal IList<string> roles = new List<string>();
        public string GetUserName() { return userName; }
        public string GetEmail() { return email; }
        public IList<string> GetRoleList() { return roles; }
    }

    public class UserService
    {
        public void CreateUser(string userName, string password, string email, IList<string> roles, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                if (string.IsNullOrEmpty(userName) || App42StandIn.users.ContainsKey(userName))
                    throw new App42Exception("The request parameters are invalid. User '" + userName + "' already exists or is empty.");
                User user = new User { userName = userName, password = password, email = email, roles = new List<string>(roles) };
                App42StandIn.users[userName] = user;
                App42StandIn.Save();
                return user;
            });
        }

        public void Authenticate(string userName, string password, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                User user = Find(userName);
                if (user.password != password)
                    throw new App42Exception("UserName/Password did not match. Authentication failed.");
                return user;
            });
        }

        public User GetUser(string userName) { return Find(userName); }

        public User GetRolesByUser(string userName) { return Find(userName); }

        public IList<User> GetUsersByRole(string role)
        {
            List<User> found = new List<User>();
            foreach (User user in App42StandIn.users.Values)
                if (user.roles.Contains(role)) found.Add(user);
            if (found.Count == 0) throw new App42Exception("No users with the role '" + role + "'.");
            return found;
        }

        private static User Find(string userName)
        {
            User user;
            if (userName == null || !App42StandIn.users.TryGetValue(userName, out user))
                throw new App42Exception("User by the name '" + userName + "' does not exist.");
            return user;
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    public class Game
    {
        public class Score
        {
            [JsonInclude] internal string gameName;
            public string userName, scoreId;
            public double value;
            public string GetUserName() { return userName; }
            public double GetValue() { return value; }
        }

        private readonly string name;
        private readonly IList<Score> scoreList;
        internal Game(string name, IList<Score> scoreList) { this.name = name; this.scoreList = scoreList; }
        public string GetName() { return name; }
        public IList<Score> GetScoreList() { return scoreList; }
    }

    public class ScoreBoardService
    {
        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                Game.Score score = new Game.Score { gameName = gameName, userName = userName, value = gameScore, scoreId = App42StandIn.NewId() };
                App42StandIn.scores.Add(score);
                App42StandIn.Save();
                return new Game(gameName, new List<Game.Score> { score });
            });
        }

        /// <summary>The user's scores for the game, oldest first.</summary>
        public void GetScoresByUser(string gameName, string userName, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                List<Game.Score> found = App42StandIn.scores.FindAll(s => s.gameName == gameName && s.userName == userName);
                if (found.Count == 0) throw new App42Exception("Scores for the user '" + userName + "' do not exist.");
                return new Game(gameName, found);
            });
        }

        public void EditScoreValueById(string scoreId, double gameScore, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                Game.Score score = App42StandIn.scores.Find(s => s.scoreId == scoreId);
                if (score == null) throw new App42Exception("Score by the id '" + scoreId + "' does not exist.");
                score.value = gameScore;
                App42StandIn.Save();
                return new Game(score.gameName, new List<Game.Score> { score });
            });
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    public class Storage
    {
        public class JSONDocument
        {
            [JsonInclude] internal string dbName, collectionName, docId, jsonDoc;
            public string GetDocId() { return docId; }
            public string GetJsonDoc() { return jsonDoc; }
        }

        private readonly IList<JSONDocument> jsonDocList;
        internal Storage(IList<JSONDocument> jsonDocList) { this.jsonDocList = jsonDocList; }
        public IList<JSONDocument> GetJsonDocList() { return jsonDocList; }
    }

    public class StorageService
    {
        public void InsertJSONDocument(string dbName, string collectionName, string json, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                try { using (JsonDocument.Parse(json)) { } }
                catch (Exception) { throw new App42Exception("The request parameters are invalid. Not a JSON document."); }
                Storage.JSONDocument doc = new Storage.JSONDocument { dbName = dbName, collectionName = collectionName, docId = App42StandIn.NewId(), jsonDoc = json };
                App42StandIn.documents.Add(doc);
                App42StandIn.Save();
                return new Storage(new List<Storage.JSONDocument> { doc });
            });
        }

        public Storage FindDocumentByKeyValue(string dbName, string collectionName, string key, string value)
        {
            List<Storage.JSONDocument> found = App42StandIn.documents.FindAll(d =>
                d.dbName == dbName && d.collectionName == collectionName && ValueOf(d.jsonDoc, key) == value);
            if (found.Count == 0) throw new App42Exception("No document with " + key + " = '" + value + "'.");
            return new Storage(found);
        }

        public void FindDocumentByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () => FindDocumentByKeyValue(dbName, collectionName, key, value));
        }

        private static string ValueOf(string json, string key)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement element;
                if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty(key, out element)) return null;
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.upload
{
    public class Upload
    {
        public class File
        {
            public string userName, name, url;
            /// <summary>
            /// Only the name has a getter here, unlike the SDK's file, which also gives its URL
            /// through GetUrl.
            /// </summary>
            public string GetName() { return name; }
        }

        private readonly IList<File> fileList;
        internal Upload(IList<File> fileList) { this.fileList = fileList; }
        public IList<File> GetFileList() { return fileList; }
    }

    public class UploadService
    {
        public void GetAllFilesByUser(string userName, App42CallBack callBack)
        {
            App42StandIn.Answer(callBack, () =>
            {
                List<Upload.File> found = App42StandIn.files.FindAll(f => f.userName == userName);
                if (found.Count == 0) throw new App42Exception("No files for the user '" + userName + "'.");
                return new Upload(found);
            });
        }
    }
}

namespace com.shephertz.app42.paas.sdk.csharp.log
{
    /// <summary>
    /// Has no methods here, unlike the SDK's LogService, which sends log messages such as Info and
    /// Error to the cloud.
    /// </summary>
    public class LogService
    {
    }
}
