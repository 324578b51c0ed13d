    /*
     * Clears the OriginalValue of a fixed set of game-log attributes, on either a GameLogMessage
     * or its JSON form. The string overload deserializes the JSON into SerializableAttributes and
     * wraps them in a GameLogMessage. It strips that message through the message overload and
     * serializes the result back. The message overload changes the message in place and returns
     * the same instance. The helpers act only on attributes that are MutableAttribute instances
     * and leave other attribute implementations untouched.
     */
    using Canis.attributes;
    using Canis.json;
    using Canis.utils.ids;
    using Canis.utils.localization;
    using IronCanis.data;
    using IronCanis.data.attributes;
    using IronCanis.match;

    namespace iron.util
    {
        public static class IronAttributeUtil
        {
            public static string StripAttributeOriginalValues(string actionJson)
            {
                SerializableAttributes serializableAttributes;
                JSON.Deserialize(actionJson, out serializableAttributes);
                IronCanis.match.GameLogMessage message = new IronCanis.match.GameLogMessage(serializableAttributes);
                message = StripAttributeOriginalValues(message);
                return JSON.ToJSON(message, false);
            }

            public static GameLogMessage StripAttributeOriginalValues(GameLogMessage message)
            {
                // Text, requester, receiver, entity ID, players and flavor go through the
                // reference-type helper and become null; the remaining attributes go through the
                // value-type helper and are reset to their default.
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.LogText));
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.GameLogRequester));
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.GameLogReceiver));
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.EntityIDAttribute));
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.GameLogPlayers));
                stripOriginalValueFromReferenceTypeAttr(message.GetAttribute(IronAttributes.GameLogFlavor));
                stripOriginalValueFromValueTypeAttr(message.GetAttribute(IronAttributes.Round));
                stripOriginalValueFromValueTypeAttr(message.GetAttribute(IronAttributes.GameLogID));
                stripOriginalValueFromValueTypeAttr(message.GetAttribute(IronAttributes.GameLogVersion));
                stripOriginalValueFromValueTypeAttr(message.GetAttribute(IronAttributes.IsReconnect));
                stripOriginalValueFromValueTypeAttr(message.GetAttribute(IronAttributes.LogType));
                return message;
            }

            /// <summary>
            /// The class constraint is what permits assigning null; value-typed attributes need the
            /// default(T) variant.
            /// </summary>
            private static void stripOriginalValueFromReferenceTypeAttr<T>(IAttribute<T> attribute) where T : class
            {
                MutableAttribute<T> attr = attribute as MutableAttribute<T>;
                if(attr != null)
                {
                    attr.OriginalValue = null;
                }
            }

            private static void stripOriginalValueFromValueTypeAttr<T>(IAttribute<T> attribute)
            {
                MutableAttribute<T> attr = attribute as MutableAttribute<T>;
                if(attr != null)
                {
                    // Resets to the type's default, such as 0 for a number or false for a bool.
                    attr.OriginalValue = default(T);
                }
            }
        }
    }
