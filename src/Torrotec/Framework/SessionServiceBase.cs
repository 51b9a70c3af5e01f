/*
 * Shared base for session services. It holds the active session id and keeps typed key-value
 * variables in the active session's CustomData. Subclasses supply ActiveSession and
 * UpdateActiveSession. DefineVariable must run before GetVariable or SetVariable can use a key.
 * Only SetVariable persists, through UpdateActiveSession, and only when the value actually
 * changes.
 */
using System;
using System.Collections.Generic;
using Torrotec.Framework;
using Zenject;
using JsonApi;
using UnityEngine.Assertions;
using Torrotec.Framework.Time;

namespace Torrotec.Framework
{
	public abstract class SessionServiceBase<T> : ISessionServiceBase<T> where T : BaseSession
	{
		protected ITimeService timeService;

		/// <summary>
		/// Null means no session is running; subclasses set it on start and clear it on end.
		/// </summary>
		protected Guid? activeSessionId;

		public abstract T ActiveSession { get; }

		public SessionServiceBase(ITimeService timeService)
		{
			this.timeService = timeService;
		}

		protected abstract void UpdateActiveSession();

		public bool VariableExists<U>(string key)
		{
			//We cannot check for a variable without an activate session object.
			if (ActiveSession == null)
			{
				throw new NullReferenceException("Cannot check if variable exists: No session is active.");
			}

			//Variable has not been ensured.
			if (ActiveSession.CustomData == null || !ActiveSession.CustomData.ContainsKey(key))
			{
				return false;
			}

			//The element is present but of wrong type.
			return ActiveSession.CustomData[key] is U;
		}

		public void DefineVariable<U>(string key)
		{
			//We cannot set a variable without an activate session object.
			if (ActiveSession == null)
			{
				throw new NullReferenceException("Cannot ensure variable: No session is active.");
			}

			//Create a new configuration if it is currently empty.
			if (ActiveSession.CustomData == null)
			{
				ActiveSession.CustomData = new Dictionary<string, object>();
			}

			//Set the variable to its default value.
			if (typeof(U) == typeof(string))
			{
				// Strings start as the empty string, so VariableExists<string> reports them. Other
				// types get default(U), which is null for classes.
				ActiveSession.CustomData[key] = string.Empty;
			}
			else
			{
				// Redefining an existing key resets its value, and this change is not saved until
				// a later SetVariable or another update.
				ActiveSession.CustomData[key] = default(U);
			}
		}

		public U GetVariable<U>(string key)
		{
			//We cannot set a variable without an activate session object.
			if (ActiveSession == null)
			{
				throw new NullReferenceException("Cannot get variable: No session is active.");
			}

			//Variable has not been ensured.
			if (ActiveSession.CustomData == null || !ActiveSession.CustomData.ContainsKey(key))
			{
				throw new InvalidOperationException("Make sure the variable of name " + key + " is ensured.");
			}

			try
			{
				// A boxed value unboxes only to its exact type; for example, an int cannot be read
				// as long. Any failed cast is rethrown as an InvalidCastException naming the key.
				return (U)ActiveSession.CustomData[key];
			}
			catch
			{
				throw new InvalidCastException("key " + key + " is not of type " + typeof(U).Name);
			}
		}

		public void SetVariable<U>(string key, U value)
		{
			//We cannot set a variable without an activate session object.
			if (ActiveSession == null)
			{
				throw new NullReferenceException("Cannot set variable: No session is active.");
			}

			//Variable has not been ensured.
			if (ActiveSession.CustomData == null || !ActiveSession.CustomData.ContainsKey(key))
			{
				throw new InvalidOperationException("Make sure the variable of name " + key + " is ensured.");
			}

			//The given variable must have the same type as the existing one.
			if (ActiveSession.CustomData[key] != null && ActiveSession.CustomData[key].GetType() != typeof(U))
			{
				throw new InvalidCastException("key " + key + " is already in the configuration but not of type " + typeof(U).Name);
			}

			// An unchanged value skips both the save and the server sync.
			if (Equals(value, ActiveSession.CustomData[key]))
			{
				return;
			}

			ActiveSession.CustomData[key] = value;

			UpdateActiveSession();
		}
	}
}
