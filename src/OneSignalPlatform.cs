using System.Collections.Generic;

/**
 * OneSignalPlatform provides a common interface for all platforms, whether it be
 * iOS, Android, or WP8.
 */
public interface OneSignalPlatform {
   void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
   void RegisterForPushNotifications();
   void SendTag(string tagName, string tagValue);
   void SendTags (IDictionary<string, string> tags);
   /// <summary>
   /// Results come back through a callback, not a return value.
   /// </summary>
   void GetTags();
   void DeleteTag(string key);
   void DeleteTags(IList<string> keys);
   void IdsAvailable ();
   void SetSubscription(bool enable);
   void PostNotification(Dictionary<string, object> data);
   void SyncHashedEmail(string email);
   void PromptLocation();
}
