// Stand-in for the publisher SDK (AsmodeeNet): the notification center through which the SDK hands on what arrives
// (push notifications among them) to the observers of a name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AsmodeeNet.Foundation
{
    public class Notification
    {
        public readonly string Name;
        public readonly object Sender;
        public readonly Dictionary<string, object> UserInfo;

        public Notification(string name, object sender, Dictionary<string, object> userInfo)
        {
            Name = name;
            Sender = sender;
            UserInfo = userInfo ?? new Dictionary<string, object>();
        }
    }

    public class NotificationCenter
    {
        private class Observer
        {
            public object Owner;
            public string Name;
            public Action<Notification> Handler;
            public object Sender;
        }

        private readonly List<Observer> observers = new List<Observer>();

        /// <summary>
        /// A null sender observes the name from any sender.
        /// </summary>
        public void AddObserver(object owner, string name, Action<Notification> handler, object sender)
        {
            observers.Add(new Observer { Owner = owner, Name = name, Handler = handler, Sender = sender });
        }

        public void RemoveObserver(object owner, string name, object sender)
        {
            observers.RemoveAll(o => o.Owner == owner && o.Name == name && (sender == null || o.Sender == sender));
        }

        public void PostNotification(string name, object sender, Dictionary<string, object> userInfo = null)
        {
            var notification = new Notification(name, sender, userInfo);
            foreach (Observer observer in observers.Where(o => o.Name == name && (o.Sender == null || o.Sender == sender)).ToList())
            {
                observer.Handler(notification);
            }
        }
    }
}
