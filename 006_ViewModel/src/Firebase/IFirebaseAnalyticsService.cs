/*
 * Declares one method that logs a named analytics event with string-keyed string parameters.
 */
using System.Collections.Generic;

namespace Firebase {
    public interface IFirebaseAnalyticsService {
        void LogEvent(string @event, IDictionary<string, string> parameters);
    }
}
