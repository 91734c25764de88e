/*
 * Immutable event built through the nested Builder, which collects string, boolean and long fields
 * under unique keys and always starts with "event_type" and "value". The private constructor
 * copies the builder's dictionaries, so later Put calls don't change an event already built.
 * ToJson writes a list of events as one {"events":[...]} object. Each event is a flat object with
 * string fields first, then booleans, then longs. Serializable lets GameEventStorage write lists
 * of events with BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace BRAROTIA.GameEvent
{
    [Serializable]
    public class Event
    {
        /// <summary>
        /// Created on first use and then shared by every EscapeQuote call.
        /// </summary>
        private static Regex _escapeQuoteRegex;
        
        private readonly Dictionary<string, string> _stringFields;
        private readonly Dictionary<string, bool> _booleanFields;
        private readonly Dictionary<string, long> _longFields;

        private Event(
            Dictionary<string, string> stringFields,
            Dictionary<string, bool> booleanFields,
            Dictionary<string, long> longFields)
        {
            // Copies so the builder can keep changing without affecting this event.
            _stringFields = new Dictionary<string, string>(stringFields);
            _booleanFields = new Dictionary<string, bool>(booleanFields);
            _longFields = new Dictionary<string, long>(longFields);

            EnsureValidEvent(this);
        }

        /// <summary>
        /// Two events give {"events":[{...},{...}]}; an empty list gives {"events":[]}.
        /// </summary>
        public static string ToJson(List<Event> events)
        {
            StringBuilder serializedEvents = new StringBuilder("{\"events\":[");
            for (int i = 0; i < events.Count; i++)
            {
                var currentEvent = events[i];
                var serializedEvent = ToJson(currentEvent);
                serializedEvents.Append(serializedEvent);
                // Adds a comma only between items, never after the last.
                if (i < events.Count - 1)
                {
                    serializedEvents.Append(",");
                }
            }

            serializedEvents.Append("]}");
            return serializedEvents.ToString();
        }

        public static string EscapeQuote(string input)
        {
            return GetEscapeQuoteRegex().Replace(input, match => match.Value == "\"" || match.Value == "\\" ? "\\" + match.Value : "\\u" + ((int) match.Value[0]).ToString("x4"));
        }

        private static string ToJson(Event @event)
        {
            StringBuilder serializedEvent = new StringBuilder("{");
            var first = true;

            foreach (var key in @event._stringFields.Keys)
            {
                if (!first)
                {
                    serializedEvent.Append(",");
                }
                // String keys and values go through EscapeQuote; boolean and long keys below are
                // appended as they stand.
                string stringFieldValue = EscapeQuote(@event._stringFields[key]);
                serializedEvent.Append("\"").Append(EscapeQuote(key)).Append("\":\"")
                    .Append(stringFieldValue).Append("\"");
                first = false;
            }

            foreach (var key in @event._booleanFields.Keys)
            {
                if (!first)
                {
                    serializedEvent.Append(",");
                }

                var value = @event._booleanFields[key];
                // Booleans are written as the bare JSON literals true and false.
                serializedEvent.Append("\"").Append(key).Append("\":")
                    .Append(value ? "true" : "false");
                first = false;
            }

            foreach (var key in @event._longFields.Keys)
            {
                if (!first)
                {
                    serializedEvent.Append(",");
                }

                var value = @event._longFields[key];
                // Longs are written as bare numbers without quotes.
                serializedEvent.Append("\"").Append(key).Append("\":")
                    .Append(value);
                first = false;
            }

            serializedEvent.Append("}");
            return serializedEvent.ToString();
        }

        private static Regex GetEscapeQuoteRegex()
        {
            if (_escapeQuoteRegex == null)
            {
                // Matches a double quote, a backslash, or any character from U+0000 through
                // U+001F.
                _escapeQuoteRegex = new Regex("[\"\\\\\\u0000-\\u001f]");
            }
            
            return _escapeQuoteRegex;
        }

        private static void CheckNotNull(object o)
        {
            if (o == null)
            {
                throw new Exception("Should not be null");
            }
        }
        
        /// <summary>
        /// Throws when a boolean key repeats a string key, or a long key repeats a string or
        /// boolean key. The Builder's shared key list already rejects such repeats before Build.
        /// </summary>
        private static void EnsureValidEvent(Event @event)
        {
            var keyContainer = new List<string>(@event._stringFields.Keys);
            var booleanKeys = @event._booleanFields.Keys;
            foreach (string key in booleanKeys)
            {
                if (keyContainer.Contains(key))
                {
                    throw new Exception("Two times the same key: " + key);
                }
            }
            keyContainer.AddRange(booleanKeys);

            var longKeys = @event._longFields.Keys;
            foreach (string key in longKeys)
            {
                if (keyContainer.Contains(key))
                {
                    throw new Exception("Two times the same key: " + key);
                }
            }
        }
        
        /// <summary>
        /// Collects fields for one event; each key may be used once, whatever its value type.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// Holds the keys from all three dictionaries, so one name cannot appear under two
            /// types.
            /// </summary>
            private readonly List<string> _keys = new List<string>();
            private readonly Dictionary<string, string> _stringFields = new Dictionary<string, string>();
            private readonly Dictionary<string, bool> _booleanFields = new Dictionary<string, bool>();
            private readonly Dictionary<string, long> _longFields = new Dictionary<string, long>();


            public Builder(string eventType, string eventValue)
            {
                CheckNotNull(eventType);
                CheckNotNull(eventValue);
                
                // These two keys are taken from the start, so a later Put with either name throws.
                Put("event_type", eventType);
                Put("value", eventValue);
            }

            public Builder Put(string fieldName, string fieldValue)
            {
                CheckNotNull(fieldName);
                CheckNotNull(fieldValue);
                
                // Checked before any insertion, so a rejected call leaves the builder unchanged.
                if (_keys.Contains(fieldName))
                {
                    throw new Exception("Key already put: " + fieldName);
                }
                
                _keys.Add(fieldName);
                _stringFields.Add(fieldName, fieldValue);

                return this;
            }

            public Builder Put(string fieldName, bool fieldValue)
            {
                CheckNotNull(fieldName);
                
                if (_keys.Contains(fieldName))
                {
                    throw new Exception("Key already put: " + fieldName);
                }
                
                _keys.Add(fieldName);
                _booleanFields.Add(fieldName, fieldValue);

                return this;
            }

            public Builder Put(string fieldName, long fieldValue)
            {
                CheckNotNull(fieldName);
                
                if (_keys.Contains(fieldName))
                {
                    throw new Exception("Key already put: " + fieldName);
                }
                
                _keys.Add(fieldName);
                _longFields.Add(fieldName, fieldValue);

                return this;
            }
            
            /// <summary>
            /// Can be called more than once; each call gives an independent event from the fields
            /// so far.
            /// </summary>
            public Event Build()
            {
                return new Event(_stringFields, _booleanFields, _longFields);
            }
        }
    }
}
