/*
 * Calls static Java methods by name, optionally returning a typed value.
 */
namespace Facebook.Unity.Mobile.Android
{
    using UnityEngine;

    internal interface IAndroidJavaClass
    {
        T CallStatic<T>(string methodName);

        void CallStatic(string methodName, params object[] args);
    }
}
