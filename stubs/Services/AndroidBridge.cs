/*
 * Stand-in for the engine's Java bridge (AndroidJavaClass, AndroidJavaObject) and for the Android
 * activity behind it, which signs the player in and takes payments. The activity answers as its Java
 * side would, by UnitySendMessage: on a later frame it sends a string message by method name to the
 * object named SDKManager.
 *   login            -> FromJavaLoginHWInfo(playerId): "local-" + an id made once per install and
 *                       kept in PlayerPrefs (key AndroidBridge.PlayerIdKey).
 *   pmsPay(product)  -> unpaid (the default): PayResult("用户取消"), the cancel message, no order saved.
 *                       paid (AndroidBridge.Paid, set only by tests): FromJavaSaveOrderId(orderId),
 *                       then PayResult("") (success).
 *   getOrderDetail(id) -> a paid order (AndroidBridge.Paid, or an order this bridge took paid):
 *                       PayResult(""); otherwise no order is found and nothing is sent.
 *   getProductDetails(id) -> no product catalogue here: nothing is sent.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The activity's side of the bridge, with the switch tests use to make billing pay.</summary>
    public static class AndroidBridge
    {
        /// <summary>Whether payments succeed. False (the default): every payment is cancelled unpaid. Only tests set it.</summary>
        public static bool Paid;

        /// <summary>The object the Java side sends its answers to.</summary>
        public const string Receiver = "SDKManager";
        /// <summary>The message PayResult carries when a payment does not go through.</summary>
        public const string CancelMessage = "用户取消";
        /// <summary>The PlayerPrefs key holding this install's player id.</summary>
        public const string PlayerIdKey = "AndroidBridge.PlayerId";

        static readonly HashSet<string> paidOrders = new HashSet<string>();
        static readonly List<(int frame, string method, string message)> outbox = new List<(int frame, string method, string message)>();
        static bool hooked;

        /// <summary>This install's player id, made on first use.</summary>
        public static string PlayerId
        {
            get
            {
                string id = PlayerPrefs.GetString(PlayerIdKey, "");
                if (string.IsNullOrEmpty(id))
                {
                    id = "local-" + Guid.NewGuid().ToString("N").Substring(0, 16);
                    PlayerPrefs.SetString(PlayerIdKey, id);
                }
                return id;
            }
        }

        internal static void Receive(string method, object[] args)
        {
            string arg = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
            Debug.Log($"AndroidBridge: {method}({arg})");
            switch (method)
            {
                case "login":
                    Send("FromJavaLoginHWInfo", PlayerId);
                    break;
                case "pmsPay":
                    if (Paid)
                    {
                        string orderId = "order-" + Guid.NewGuid().ToString("N").Substring(0, 20);
                        paidOrders.Add(orderId);
                        Send("FromJavaSaveOrderId", orderId);
                        Send("PayResult", "");
                    }
                    else Send("PayResult", CancelMessage);
                    break;
                case "getOrderDetail":
                    if (Paid || paidOrders.Contains(arg)) Send("PayResult", "");
                    else Debug.Log("AndroidBridge: no order " + arg);
                    break;
                case "getProductDetails":
                    break;
                default:
                    Debug.LogWarning("AndroidBridge: the activity has no method " + method);
                    break;
            }
        }

        // Queues a UnitySendMessage; it is delivered on a later frame, in order.
        static void Send(string method, string message)
        {
            outbox.Add((Engine.frameCount, method, message));
            if (hooked) return;
            hooked = true;
            Engine.frameHooks.Add(Deliver);
        }

        static void Deliver()
        {
            while (outbox.Count > 0 && outbox[0].frame < Engine.frameCount)
            {
                var m = outbox[0];
                outbox.RemoveAt(0);
                GameObject receiver = GameObject.Find(Receiver);
                if (receiver == null)
                {
                    Debug.LogWarning($"AndroidBridge: no object {Receiver} for {m.method}");
                    continue;
                }
                receiver.SendMessage(m.method, m.message);
            }
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        /// <summary>Calls a Java method; only the activity has methods here.</summary>
        public void Call(string methodName, params object[] args)
        {
            if (className == "android.app.Activity") AndroidBridge.Receive(methodName, args);
            else Debug.LogWarning($"AndroidJavaObject: {className}.{methodName} is not available");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>The one static field read: UnityPlayer.currentActivity.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
            Debug.LogWarning($"AndroidJavaClass: no static field {className}.{fieldName}");
            return default(FieldType);
        }
    }
}
