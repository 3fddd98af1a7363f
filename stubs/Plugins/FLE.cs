// Stand-in for UnionAssets.FLE (Stan's event dispatcher): named events with Action or Action<CEvent> listeners.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE {
	public class CEvent {
		public string name;
		public object data;
		public EventDispatcher dispatcher;

		public CEvent(string name, object data, EventDispatcher dispatcher) {
			this.name = name;
			this.data = data;
			this.dispatcher = dispatcher;
		}
	}

	public class EventDispatcher {
		readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string name, Action listener) { Add(name, listener); }
		public void addEventListener(string name, Action<CEvent> listener) { Add(name, listener); }
		public void removeEventListener(string name, Action listener) { Remove(name, listener); }
		public void removeEventListener(string name, Action<CEvent> listener) { Remove(name, listener); }

		void Add(string name, Delegate listener) {
			List<Delegate> list;
			if (!listeners.TryGetValue(name, out list)) listeners[name] = list = new List<Delegate>();
			list.Add(listener);
		}

		void Remove(string name, Delegate listener) {
			List<Delegate> list;
			if (listeners.TryGetValue(name, out list)) list.Remove(listener);
		}

		public void dispatch(string name, object data = null) {
			List<Delegate> list;
			if (!listeners.TryGetValue(name, out list)) return;
			CEvent e = new CEvent(name, data, this);
			foreach (Delegate d in list.ToArray()) {
				if (d is Action) ((Action)d)();
				else ((Action<CEvent>)d)(e);
			}
		}
	}
}
