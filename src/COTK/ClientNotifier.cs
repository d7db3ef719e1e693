/*
 * Keeps one process-wide table that maps each notification type to observer callbacks, so screens
 * can subscribe and server-message handlers can broadcast to them. A screen registers either one
 * delegate for one type, or its whole instance, in which case every public method tagged with the
 * Observer attribute is registered. Each registration records the owning instance and the simple
 * name of the generic type argument. NotifyAll calls every observer of a type, Notify<T> calls
 * only those whose recorded name matches T, and Unbind removes everything owned by one instance.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using aeon = model;
using DrasaNia.Framework;

namespace COTK
{
    public class ClientNotifier
    {
        #region Singleton

        static readonly ClientNotifier _instance = new ClientNotifier ();

        public static ClientNotifier Instance ()
        {
            return _instance;
        }

        #endregion Singleton

        /// <summary>
        /// Each observer is stored through an Add call that takes a single NotifyObserver, not a
        /// list. Lists can stay empty after Unbind, because it removes observers but keeps the
        /// keys.
        /// </summary>
        private Dictionary<NotifyType, List<NotifyObserver>> _observerTable = new Dictionary<NotifyType, List<NotifyObserver>> ();
        /// <summary>
        /// Holds the instances registered through Bind&lt;T&gt;(T ui); it is used to reject a
        /// second registration of the same object and to answer FindAll.
        /// </summary>
        private List<object> _addedListeners = new List<object> ();
        
        /// <summary>
        /// Registers one delegate without adding ui to _addedListeners, so a later
        /// Bind&lt;T&gt;(ui) still scans that instance's methods and FindAll does not return it.
        /// ModuleKey is the name of the compile-time type T, not of the runtime type.
        /// </summary>
        public void Bind<T> (NotifyType notifyType, T ui, Action<aeon.GameEvent> method)
        {
            var observer = new NotifyObserver {
                ModuleKey = typeof(T).Name,
                owner = ui,
                Action = method
            };
            
            _observerTable.Add (notifyType, observer);
        }
        
        public bool Bind<T> (T ui)
        {
            if (ui == null)
            {
                return false;
            }
            
            string moduleKey = typeof(T).Name;
            
            // The cast to object makes this a reference-identity check, so a second call with the
            // same instance adds nothing and returns false.
            if(!_addedListeners.Has(u => u == (object)ui))
            {
                _addedListeners.Add (ui);
                // GetMethods with no flags returns the public instance and static methods of the
                // compile-time type T, including inherited ones.
                var methods = typeof(T).GetMethods();
                foreach(var method in methods)
                {
                    var observers = method.GetCustomAttributes(typeof(Observer), false);
                    if(observers.Count() == 0)
                        continue;
                    // One observer entry is built per method and shared by every Observer
                    // attribute on it. The attribute's default AllowMultiple is false, so a method
                    // can carry only one.
                    var notifyObserver = new NotifyObserver {
                        ModuleKey = moduleKey,
                        owner = ui,
                        Action = (Action<aeon.GameEvent>)TypeHelper.ToDelegate(method, ui)
                    };
                    
                    foreach(var obj in observers)
                    {
                        var observer = (Observer)obj;
                        _observerTable.Add(observer.Type, notifyObserver);
                    }
                }
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Removes every observer whose owner is this exact instance, whichever Bind overload added
        /// it, and then drops the instance from _addedListeners.
        /// </summary>
        public void Unbind<T>(T ui)
        {
            string moduleKey = typeof(T).Name;
            var notifyTypes = _observerTable.Keys.ToList();
            foreach(var notifyType in notifyTypes)
            {
                var observers = _observerTable.Get(notifyType, null);
                observers.RemoveAll(o => o.owner == (object)ui);
            }
            _addedListeners.RemoveAll(u => u == (object)ui);
        }
        
        public List<T> FindAll<T>()
        {
            // Uses a runtime type test, so a listener that was bound as a base type is still found
            // when it is a T.
            return _addedListeners.FindAll(u => u is T).Select(u => (T)u).ToList();
        }

        public void NotifyAll (NotifyType notifyType, aeon.GameEvent e = null)
        {
            // ToList copies the list, so a handler that binds or unbinds during the call does not
            // change the list being enumerated. A null event is replaced with an empty GameEvent.
            var observers = _observerTable.Get (notifyType, new List<NotifyObserver> ()).ToList ();
            foreach (var observer in observers) {
                // A handler that throws is logged, and the remaining observers still run.
                try
                {
                    observer.Action (e ?? new aeon.GameEvent ());
                }
                catch(Exception exc)
                {
                    Debug.LogException(exc);
                }
            }
        }

        /// <summary>
        /// Matches only the simple type name recorded at bind time, so classes with the same name
        /// in different namespaces both receive the call. Exceptions are caught and logged, and
        /// the remaining observers still run.
        /// </summary>
        public void Notify<T>(NotifyType notifyType, aeon.GameEvent e = null) where T : MonoBehaviour
        {
            var observers = _observerTable.Get(notifyType, new List<NotifyObserver>()).ToList();
            string moduleKey = typeof(T).Name;
            foreach(var observer in observers)
            {
                if(moduleKey != observer.ModuleKey)
                    continue;
                try
                {
                    observer.Action (e ?? new aeon.GameEvent ());
                }
                catch(Exception exc)
                {
                    Debug.LogException(exc);
                }
            }
        }
    }
    
    public class NotifyObserver
    {
        public string ModuleKey;
        public object owner;
        public Action<aeon.GameEvent> Action;
    }
    
    [AttributeUsage(AttributeTargets.Method)]
    public class Observer : Attribute
    {
        public NotifyType Type;
        public Observer(NotifyType notifyType)
        {
            Type = notifyType;
        }
    }
}
