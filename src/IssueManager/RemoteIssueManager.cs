/*
 * Talks to an issue service over HTTP by posting multipart forms to fixed suffixes of a base
 * address. Initialize must run first, or every call throws. TryCheckAuthentication must then
 * succeed before the other calls send anything, because it stores the credentials they resend with
 * each request. Transport and parsing failures are written to the optional debug log and reported
 * through false or null return values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;
using Telemetry.Utils.CommonUtils.DebugLog;
using Telemetry.Utils.CommonUtils.Log.Helpers;
using Telemetry.Utils.DataServiceUtils.Client.Request;

namespace Telemetry.BL.RemoteIssueCreator.IssueManager
{
    public class RemoteIssueManager : IRemoteIssueManager
    {
        public bool Logged { get; private set; }

        /// <summary>
        /// Stays null until an authentication check succeeds.
        /// </summary>
        public string LoginName => _authentication?.Login;

        private const string CHECK_AUTHENTICATION_POSTFIX = "/Authentication";

        private const string ACTIVE_ISSUES_POSTFIX = "/ActiveIssues";

        private const string NEW_ISSUE_MESSAGE_POSTFIX = "/WriteNewIssue";

        /// <summary>
        /// Set by Initialize; each public method throws while this is false.
        /// </summary>
        private bool _inited;

        private ISimpleDebugLogManager _debugLog;

        private string _serviceUri;
        private Authentication _authentication;

        public void Initialize(ISimpleDebugLogManager debug_log, string service_uri)
        {
            _debugLog = debug_log;
            _serviceUri = service_uri ?? throw new ArgumentNullException(nameof(service_uri));
            _inited = true;
        }

        public bool TryCheckAuthentication(Authentication authentication, out bool result)
        {
            if (!_inited)
            {
                throw new Exception("Not initialized");
            }

            // Stays false if the post fails, so result only means something when the method
            // returns true.
            result = false;

            var addr = _serviceUri + CHECK_AUTHENTICATION_POSTFIX;

            var content = new MultipartFormDataContent
            {
                {new StringContent(JsonConvert.SerializeObject(authentication)), "authentication"},
            };

            if (!PostHelper.TryPostContentByHttp(addr, content, out var response_content))
            {
                _debugLog?.Write("Failed to post raw data to server...");
                return false;
            }

            // The service answers with a JSON string literal, so the quotes are part of the
            // compared text; any other reply counts as rejected credentials.
            result = response_content == "\"Authentication successful\"";

            if (!result)
            {
                // True here means the server answered. Rejected credentials leave Logged and any
                // earlier stored login unchanged.
                return true;
            }

            Logged = true;
            _authentication = authentication;

            return true;
        }

        public List<IssueInfo> GetActiveIssues()
        {
            if (!_inited)
            {
                throw new Exception("Not initialized");
            }

            if (_authentication == null)
            {
                // Null covers three cases: not logged in, a failed post, or a reply that cannot be
                // read as an issue list.
                return null;
            }

            var addr = _serviceUri + ACTIVE_ISSUES_POSTFIX;

            var content = new MultipartFormDataContent
            {
                {new StringContent(JsonConvert.SerializeObject(_authentication)), "authentication"},
            };

            if (!PostHelper.TryPostContentByHttp(addr, content, out var response_content))
            {
                _debugLog?.Write("Failed to post GetActiveIssues to server...");
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<List<IssueInfo>>(response_content);
            }
            catch (Exception e)
            {
                _debugLog?.Write($"Failed to deserialize GetActiveIssues -> response_content = {response_content}");
                _debugLog?.Write(ExceptionExpander.Expand(e));
                return null;
            }
        }

        public bool TryWriteNewIssue(IssueMessage message)
        {
            if (!_inited)
            {
                throw new Exception("Not initialized");
            }

            if (_authentication == null)
            {
                // No request is sent until an authentication check has succeeded.
                return false;
            }

            var addr = _serviceUri + NEW_ISSUE_MESSAGE_POSTFIX;

            // AttachedFiles is not marked for serialization, so the message JSON carries only Id,
            // Title and Body; the files go in their own parts below.
            var content = new MultipartFormDataContent
            {
                {new StringContent(JsonConvert.SerializeObject(_authentication)), "authentication"},
                {new StringContent(JsonConvert.SerializeObject(message)), "message"},
            };

            if (message.AttachedFiles != null)
            {
                foreach (var file in message.AttachedFiles)
                {
                    // FileShare.ReadWrite lets a file still held open for writing by another
                    // process be read. A missing file throws out of this method.
                    var stream = File.Open(file.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    var fileContent = new StreamContent(stream);
                    fileContent.Headers.Add("Content-Type", "application/octet-stream");

                    // Each part is named by the full file path and carries the file name as its
                    // upload name.
                    content.Add(fileContent, file.FilePath, file.FileName);
                }
            }

            if (!PostHelper.TryPostContentByHttp(addr, content))
            {
                _debugLog?.Write("Failed to post raw data to server...");
                return false;
            }

            return true;
        }
    }
}
