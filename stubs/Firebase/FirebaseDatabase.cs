// Stand-in for the Firebase Unity SDK: Firebase.Database (references, transactions, value listeners, snapshots), on the backend stand-in.
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public sealed class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference RootReference { get { return new DatabaseReference(""); } }

		public DatabaseReference GetReference(string path) { return new DatabaseReference(Query.Join("", path)); }
	}

	public class Query
	{
		sealed class Subscription
		{
			public string Path; public EventHandler<ValueChangedEventArgs> Handler; public long Id; public volatile bool Active = true;
			public Action<string, string> Deliver; public bool Held; public string HeldRaw;
		}
		static readonly List<Subscription> subscriptions = new List<Subscription>();
		/// <summary>This client's unfinished transactions per path (guarded by subscriptions).</summary>
		static readonly Dictionary<string, int> pending = new Dictionary<string, int>();

		static bool Overlaps(string a, string b) { return a.Length == 0 || b.Length == 0 || a == b || a.StartsWith(b + "/") || b.StartsWith(a + "/"); }

		/// <summary>
		/// As the SDK shows its own writes before the server confirms them, a server value that reaches a listener
		/// while this client still has a write under way on that path is held back, and the newest one is delivered
		/// once the writes are done: an older echo never undoes a later local write.
		/// </summary>
		internal static void Pending(string path, int delta)
		{
			List<Subscription> release;
			lock (subscriptions)
			{
				pending.TryGetValue(path, out int n);
				n += delta;
				if (n > 0) pending[path] = n; else pending.Remove(path);
				release = subscriptions.FindAll(s => s.Held && !pending.Keys.Any(p => Overlaps(p, s.Path)));
				foreach (Subscription s in release) s.Held = false;
			}
			foreach (Subscription s in release) s.Deliver(s.HeldRaw, null);
		}

		internal readonly string path;

		internal Query(string path) { this.path = path; }

		/// <summary>Fires on the main thread with the current value when attached, then on every change at, under or above the path.</summary>
		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add
			{
				if (value == null) return;
				Subscription sub = new Subscription { Path = path, Handler = value };
				Query sender = this;
				string key = KeyOf(path);
				sub.Deliver = (raw, error) => StandIn.Host.Post(() =>
				{
					if (!sub.Active) return;
					value(sender, error == null
						? new ValueChangedEventArgs(new DataSnapshot(key, raw), null)
						: new ValueChangedEventArgs(null, new DatabaseError(error)));
				});
				lock (subscriptions) subscriptions.Add(sub);
				sub.Id = FirebaseWire.Listen(path, (raw, error) =>
				{
					lock (subscriptions)
						if (error == null && pending.Keys.Any(p => Overlaps(p, sub.Path)))
						{
							sub.Held = true;
							sub.HeldRaw = raw;
							return;
						}
					sub.Deliver(raw, error);
				});
			}
			remove
			{
				Subscription sub;
				lock (subscriptions)
				{
					sub = subscriptions.FindLast(s => s.Path == path && s.Handler == value);
					if (sub == null) return;
					subscriptions.Remove(sub);
				}
				sub.Active = false;
				FirebaseWire.Unlisten(sub.Id);
			}
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			return Task.Run(async () => new DataSnapshot(KeyOf(path), FirebaseWire.RawValue(await FirebaseWire.Request("get", path).ConfigureAwait(false))));
		}

		internal static string Join(string parent, string child)
		{
			string joined = parent + "/" + (child ?? "");
			return string.Join("/", joined.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
		}

		internal static string KeyOf(string path)
		{
			return path.Length == 0 ? null : path.Substring(path.LastIndexOf('/') + 1);
		}
	}

	public sealed class DatabaseReference : Query
	{
		const int MaxRuns = 25;
		static readonly Dictionary<string, Task<DataSnapshot>> lastTransaction = new Dictionary<string, Task<DataSnapshot>>();

		internal DatabaseReference(string path) : base(path) { }

		public string Key { get { return KeyOf(path); } }

		public DatabaseReference Child(string pathString) { return new DatabaseReference(Join(path, pathString)); }

		/// <summary>Has no effect here (GameManager discards it).</summary>
		public Firebase.Database.OnDisconnect OnDisconnect() { return new Firebase.Database.OnDisconnect(); }

		/// <summary>
		/// Runs the handler on the main thread with the stored value and commits its result only over that value;
		/// when the value changed meanwhile the handler runs again with the new one. Abort writes nothing and faults
		/// the task, as does an exception in the handler.
		/// </summary>
		public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
		{
			// This client's transactions on one path run one after another, in call order, as the SDK queues them.
			lock (lastTransaction)
			{
				lastTransaction.TryGetValue(path, out Task<DataSnapshot> previous);
				Pending(path, 1);
				Task<DataSnapshot> task = Task.Run(() => Transact(previous, transaction));
				task.ContinueWith(t => Pending(path, -1), TaskScheduler.Default);
				lastTransaction[path] = task;
				return task;
			}
		}

		async Task<DataSnapshot> Transact(Task<DataSnapshot> previous, Func<MutableData, TransactionResult> transaction)
		{
			string current = null;
			bool known = false;
			if (previous != null)
				try { current = (await previous.ConfigureAwait(false)).GetRawJsonValue(); known = true; } catch (Exception) { }
			if (!known) current = FirebaseWire.RawValue(await FirebaseWire.Request("get", path).ConfigureAwait(false));
			for (int run = 0; run < MaxRuns; run++)
			{
				MutableData data = new MutableData(Key, FirebaseWire.Parse(current));
				TransactionResult result = await RunOnMainThread(transaction, data).ConfigureAwait(false);
				if (result == null || !result.success)
					throw new FirebaseException("The transaction was aborted, because the transaction function returned kTransactionResultAbort.");
				string next = FirebaseWire.ToJson((result.data ?? data).Value);
				JsonElement reply = await FirebaseWire.Request("tx", path, current ?? "null", next).ConfigureAwait(false);
				current = FirebaseWire.RawValue(reply);
				if (reply.GetProperty("committed").GetBoolean()) return new DataSnapshot(Key, current);
			}
			throw new FirebaseException("The transaction had too many retries.");
		}

		static Task<TransactionResult> RunOnMainThread(Func<MutableData, TransactionResult> transaction, MutableData data)
		{
			TaskCompletionSource<TransactionResult> tcs = new TaskCompletionSource<TransactionResult>(TaskCreationOptions.RunContinuationsAsynchronously);
			StandIn.Host.Post(() =>
			{
				try { tcs.SetResult(transaction(data)); }
				catch (Exception e) { tcs.SetException(e); }
			});
			return tcs.Task;
		}
	}

	public sealed class OnDisconnect
	{
		internal OnDisconnect() { }
	}

	/// <summary>A node's value inside a transaction: string, long, double, bool, Dictionary&lt;string, object&gt;, List&lt;object&gt; or null.</summary>
	public sealed class MutableData
	{
		internal MutableData(string key, object value) { Key = key; Value = value; }

		public string Key { get; private set; }

		public object Value { get; set; }
	}

	public sealed class TransactionResult
	{
		internal readonly bool success;
		internal readonly MutableData data;

		TransactionResult(bool success, MutableData data) { this.success = success; this.data = data; }

		public static TransactionResult Success(MutableData resultData) { return new TransactionResult(true, resultData); }

		public static TransactionResult Abort() { return new TransactionResult(false, null); }
	}

	/// <summary>An immutable copy of a node's value.</summary>
	public sealed class DataSnapshot
	{
		readonly string raw;

		internal DataSnapshot(string key, string raw) { Key = key; this.raw = raw; }

		public string Key { get; private set; }

		public bool Exists { get { return raw != null; } }

		/// <summary>A fresh copy: string, long, double, bool, Dictionary&lt;string, object&gt; (key order kept), List&lt;object&gt;, or null.</summary>
		public object Value { get { return FirebaseWire.Parse(raw); } }

		public long ChildrenCount
		{
			get
			{
				object v = Value;
				return v is IDictionary d ? d.Count : v is IList l ? l.Count : 0;
			}
		}

		/// <summary>The subtree as JSON text in stored key order; null when the node has no value.</summary>
		public string GetRawJsonValue() { return raw; }
	}

	public sealed class ValueChangedEventArgs : EventArgs
	{
		internal ValueChangedEventArgs(DataSnapshot snapshot, DatabaseError error) { Snapshot = snapshot; DatabaseError = error; }

		public DataSnapshot Snapshot { get; private set; }

		/// <summary>Null when the event carries a value.</summary>
		public DatabaseError DatabaseError { get; private set; }
	}

	public sealed class DatabaseError
	{
		internal DatabaseError(string message) { Message = message; }

		public string Message { get; private set; }

		public override string ToString() { return Message; }
	}
}
