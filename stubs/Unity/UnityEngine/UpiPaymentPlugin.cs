// Stand-in for the UPI payment plug-in (the Java class com.or.unityupi.PluginInstance): there are no
// UPI apps here, so a payment is logged and its callback answers, on the next frame, that it failed.
namespace UnityEngine
{
    public static class UpiPaymentPlugin
    {
        public const string ClassName = "com.or.unityupi.PluginInstance";

        internal static void Call(string methodName, object[] args)
        {
            if (methodName != "payment") return;
            Debug.Log($"UPI payment of {args[0]} with {args[1]} to {args[3]}: no UPI app");
            var callback = (AndroidJavaProxy)args[args.Length - 1];
            Engine.Post(() => callback.Invoke("PayComplete", new object[] { "FAILURE", "" }));
        }
    }
}
