/*
 * Reports ad events to a game server over HTTP using protobuf messages. Every request is a POST
 * whose raw body is a serialized C2S_Cmd_Http envelope carrying a request type, an optional token
 * and the inner message as bytes; replies are an S2C_Cmd_Http envelope with a result code and
 * inner data. Login runs on Start and stores the session Token; Ads needs that token, and an empty
 * Token is the signal to log in again.
 */
using Google.Protobuf;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace meldario
{
    public class NetworkController : MonoBehaviour
    {
        public string url = "http://203.0.113.10:7770/casualgame";

        private const string packageName = "com.example.game";
        private const string channel = "chuanshanjia";
        /// <summary>
        /// Empty until a login succeeds; cleared on any login or ad failure, which makes the next
        /// Ads call log in instead of sending.
        /// </summary>
        public string Token = "";

        private void Start()
        {
           
            Login();
        }
        public void Login()
        {
            // The account is the device's unique identifier, sent with an empty password and the
            // Android platform type on every device.
            StartCoroutine(Login_PostRequest(SystemInfo.deviceUniqueIdentifier,PlatformType.Android));
        }
        private IEnumerator Login_PostRequest(string name, PlatformType type)
        {
            
            using (UnityWebRequest webRequest = new UnityWebRequest(url, "POST"))
            {
                Debug.LogError("send_login");
                C2S_Login login = new C2S_Login();
                login.Account = name;
                login.Password = "";
                login.PlatformType = type;
                                      

                C2S_Cmd_Http send = new C2S_Cmd_Http 
                { 
                    Type = RequestType.Login,
                    Data = login.ToByteString()
                };

                // The login message is serialized into the envelope's Data, and the whole envelope
                // goes out as one raw byte body.
                byte[] bytes = send.ToByteArray();
                webRequest.uploadHandler = new UploadHandlerRaw(bytes);

                webRequest.downloadHandler = new DownloadHandlerBuffer();



                yield return webRequest.SendWebRequest();
                Debug.LogError("收到回包");
                if (webRequest.isHttpError || webRequest.isNetworkError)
                {
                    Debug.LogError("回包报错");
                    Debug.LogError(webRequest.error + "\n" + webRequest.downloadHandler.text);
                }
                else
                {
                    // The inner S2C_Login is parsed before the result code is checked; on a code
                    // other than Ok, Token is emptied and no retry is started here.
                    S2C_Cmd_Http s2C_Cmd_Http = S2C_Cmd_Http.Parser.ParseFrom(webRequest.downloadHandler.data);
                    Debug.LogError("s2C_Cmd_Http:" + s2C_Cmd_Http.Cmd);
                    S2C_Login loginResponse = S2C_Login.Parser.ParseFrom(s2C_Cmd_Http.Data);
                    if (s2C_Cmd_Http.Cmd != ResultCode.Ok)
                    {
                        Token = "";
                    }
                    else
                    {
                        Token = loginResponse.Token;
                        Debug.LogError("id:"+ loginResponse.PlayInfo.AccountId);
                    }
                }
            }
        }

        /// <summary>
        /// With no token the call only starts a login and returns, so this ad event is never sent,
        /// even once that login succeeds.
        /// </summary>
        public void Ads(AD_TYPE stateType, uint type, uint time, uint interval)
        {
            if(Token == "")
            {
                Login();
                return;
            }
            StartCoroutine(AdsIenum(stateType,type,time,interval));
        }

        /// <summary>
        /// The ad fields go into C2S_AD, wrapped with the current Token under RequestType.AdState;
        /// the using block disposes the request after the reply has been handled.
        /// </summary>
        private IEnumerator AdsIenum(AD_TYPE stateType, uint type, uint time, uint interval)
        {
            using (UnityWebRequest webRequest = new UnityWebRequest(url, "POST"))
            {
                Debug.LogError("send_ads");
                C2S_AD ad = new C2S_AD();
                ad.Channel = channel;
                ad.StateType = stateType;
                ad.Type = type;
                ad.Time = time;
                ad.Interval = interval;

                C2S_Cmd_Http send = new C2S_Cmd_Http
                {
                    Token = Token,
                    Type = RequestType.AdState,
                    Data = ad.ToByteString()
                };

                byte[] bytes = send.ToByteArray();
                webRequest.uploadHandler = new UploadHandlerRaw(bytes);

                webRequest.downloadHandler = new DownloadHandlerBuffer();



                yield return webRequest.SendWebRequest();
                Debug.LogError("收到回包");
                // A transport or HTTP error clears the token without logging in, leaving that to
                // the next Ads call; a server result other than Ok clears it and logs in at once.
                // In neither case is this ad event resent.
                if (webRequest.isHttpError || webRequest.isNetworkError)
                {
                    Token = "";
                    Debug.LogError("回包报错");
                    Debug.LogError(webRequest.error + "\n" + webRequest.downloadHandler.text);
                }
                else
                {
                    
                    S2C_Cmd_Http s2C_Cmd_Http = S2C_Cmd_Http.Parser.ParseFrom(webRequest.downloadHandler.data);
                    if(s2C_Cmd_Http.Cmd != ResultCode.Ok)
                    {
                        Token = "";
                        Login();
                    }
                    Debug.LogError("s2C_Cmd_Http:" + s2C_Cmd_Http.Cmd);

                }
            }

        }
    }
}
