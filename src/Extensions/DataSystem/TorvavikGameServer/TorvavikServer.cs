/*
 * Client for a game backend. Authentication sends a login GET and, on status 200, marks the client
 * authenticated and records the server's visit times; LoadData and SaveData then POST forms to the
 * "game" endpoint that identify the same player. The player from the latest Authentication call is
 * kept in _player and reused by both data calls, which refuse to run until IsAuthenticated is
 * true. Every request goes through Downloader, so callbacks run later from a coroutine, and
 * server-level failures arrive as a JSON status other than 200 inside a successful HTTP response.
 */
using System;
using System.Text;
using UnityEngine;

namespace Extensions.DataSystem.TorvavikGameServer
{
    public class TorvavikServer
    {
        /// <summary>
        /// Wire names indexed by AuthEngine's numeric value, so None, Facebook, GooglePlay and UDID
        /// map to "none", "fb", "gp" and "dev"; the enum and this array must keep the same order.
        /// </summary>
        private readonly string[] _auths = new string[]
        {
            "none",
            "fb",
            "gp",
            "dev"
        };
        
        private readonly Settings _settings;
        private readonly Downloader _downloader;
        private Player _player;

        /// <summary>
        /// Divisor that turns the server's millisecond times into seconds.
        /// </summary>
        private long milisecondInSecond = 1000;

        private const int StatusOk = 200;

        public TorvavikServer(Settings settings, Downloader downloader)
        {
            _settings = settings;
            _downloader = downloader;
        }

        /// <summary>
        /// Now and LastVisit are in seconds and stay 0 until an authentication succeeds.
        /// </summary>
        public long Now { get; private set; }
        public long LastVisit { get; private set; }
        public bool IsFirstTime { get; private set; }
        public bool IsAuthenticated { get; private set; }


        /// <summary>
        /// The values double as indices into _auths.
        /// </summary>
        public enum AuthEngine
        {
            None = 0,
            Facebook = 1,
            GooglePlay = 2,
            UDID = 3
        };

        [Serializable]
        public class Settings
        {
            public string Server;
            public string Bundle;

            public Settings(string server, string bundle)
            {
                Server = server;
                Bundle = bundle;
            }
        }

        public class Player
        {
            public AuthEngine AuthType;
            public string UserId;

            public Player(AuthEngine authEngine, string userId)
            {
                AuthType = authEngine;
                UserId = userId;
            }
        }

        /// <summary>
        /// Authorize Player with some social engine
        /// </summary>
        /// <param name="authEngine">Some social engine type<see cref="AuthEngine"/></param>
        /// <param name="userId">ID from social engine's SDK (Google, Facebook, etc)</param>
        /// <param name="success">Callback on success authentication</param>
        /// <param name="failed">Callback on failed authentication</param>
        public void Authentication(AuthEngine authEngine, string userId, Action<string> success,
            Action<string> failed)
        {
            // Set before the request, so it changes even if this login then fails.
            _player = new Player(authEngine, userId);

            // Server is used as a prefix as it stands and "login" is appended directly, so the
            // setting must already end with the separator the path needs; bundle and user id are
            // appended as given.
            var urlBuilder = new StringBuilder(_settings.Server).Append("login?bundle=").Append(_settings.Bundle)
                .Append("&auth_engine=").Append(_auths[(int) authEngine]).Append("&user_id=").Append(userId);

            _downloader.Get(urlBuilder.ToString(), successJson =>
              {
                  // The HTTP call succeeded, but the JSON status still decides; a non-200 status
                  // sends the server's error text to failed.
                  var authModel = JsonUtility.FromJson<AuthJsonModel>(successJson);
                  if (authModel.status != StatusOk)
                  {
                      OnError(authModel.error);
                      if (failed != null)
                      {
                          failed.Invoke(authModel.error);
                      }
                      return;
                  }
                  // AfterAuth parses the same response again to fill the state before success sees
                  // it.
                  AfterAuth(successJson);
                  if (success != null)
                  {
                      success.Invoke(successJson);
                  }
                  else
                  {
                      // A missing success callback is only logged, because the state has already
                      // been updated.
                      Debug.LogError("Authentication not have success callback");
                  }
              },
              errorMessage =>
              {
                  OnError(errorMessage);
                  if (failed != null)
                  {
                      failed.Invoke(errorMessage);
                  }
                  else
                  {
                      Debug.LogError("Authentication not have failed callback");
                  }
              });
        }

        private static void OnError(string obj)
        {
            Debug.Log("Error:" + obj);
        }

        private void AfterAuth(string json)
        {
            var authModel = JsonUtility.FromJson<AuthJsonModel>(json);
            IsAuthenticated = true;
            // A last_visit of 0 marks a first login. Integer division truncates, so 12345 ms
            // becomes 12 s.
            IsFirstTime = authModel.last_visit == 0;
            LastVisit = authModel.last_visit / milisecondInSecond;
            Now = authModel.now / milisecondInSecond;
        }

        /// <summary>
        /// Field names match the response's JSON keys because JsonUtility maps by name; a missing
        /// key keeps its default, so a missing status reads as 0 and fails the check.
        /// </summary>
        [Serializable]
        private class AuthJsonModel
        {
            public long now;
            public int status;
            public long last_visit;
            public string error;
        }

        /// <summary>
        /// Get game data
        /// </summary>
        /// <param name="success">Callback on success load data</param>
        /// <param name="failed">Callback on failed load data</param>
        public void LoadData(Action<string> success, Action<string> failed)
        {
            // failed is called directly here, so it must not be null.
            if (!IsAuthenticated)
            {
                failed("You are not authorized!");
                return;
            }

            var urlBuilder = new StringBuilder(_settings.Server).Append("game");

            // The form identifies the player from the last Authentication, and action "load"
            // selects reading.
            var form = new WWWForm();
            form.AddField("bundle", _settings.Bundle);
            form.AddField("auth_engine", _auths[(int) _player.AuthType]);
            form.AddField("user_id", _player.UserId);
            form.AddField("action", "load");

            _downloader.Post(urlBuilder.ToString(), form,
                successJson =>
                {
                    var loadModel = JsonUtility.FromJson<LoadDataJsonModel>(successJson);
                    if (loadModel.status == StatusOk)
                    {
                        // Only the inner json field goes to success, not the whole response.
                        success(loadModel.json);
                    }
                    else
                    {
                        failed(loadModel.error);
                    }
                },
                errorMessage =>
                {
                    OnError(errorMessage);
                    failed(errorMessage);
                });
        }

        [Serializable]
        private class SaveDataJsonModel
        {
            public string error;
            public string now;
            public int status;
        }

        /// <summary>
        /// Adds the saved game string to the status fields shared with save responses.
        /// </summary>
        [Serializable]
        private class LoadDataJsonModel : SaveDataJsonModel
        {
            public string json;
        }

        /// <summary>
        /// Save game data
        /// </summary>
        /// <param name="json">User Data in JSON format</param>
        /// <param name="success">Callback on success save data</param>
        /// <param name="failed">Callback on failed save data</param>
        public void SaveData(string json, Action<string> success, Action<string> failed)
        {
            if (!IsAuthenticated)
            {
                failed("You are not authorized!");
                return;
            }

            var urlBuilder = new StringBuilder(_settings.Server).Append("game");

            var form = new WWWForm();
            form.AddField("bundle", _settings.Bundle);
            form.AddField("auth_engine", _auths[(int) _player.AuthType]);
            form.AddField("user_id", _player.UserId);
            form.AddField("action", "save");
            // The game data travels as one form field next to the same identity fields LoadData
            // sends.
            form.AddField("json", json);

            _downloader.Post(urlBuilder.ToString(), form,
                successJson =>
                {
                    var saveModel = JsonUtility.FromJson<SaveDataJsonModel>(successJson);
                    if (saveModel.status == StatusOk)
                    {
                        // Unlike LoadData, success receives the whole response text.
                        success(successJson);
                    }
                    else
                    {
                        failed(saveModel.error);
                    }
                },
                errorMessage =>
                {
                    OnError(errorMessage);
                    // Only this path checks failed for null; the not-authorized and bad-status
                    // paths call it directly.
                    if (failed != null) failed(errorMessage);
                });
        }
    }
}
