// Stand-in for Photon PUN classic and its server: one local client in one room. Instantiate clones a
// prefab found in Resources by name and gives its views new IDs owned by the local player; RPC runs
// the [PunRPC] method of that name on every copy of the view (the views with its viewID); each frame
// an owned view writes OnPhotonSerializeView and the copies of it that are not owned read it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
	public string name;
	public int ID;
	public PhotonPlayer(int id, string player_name) { ID = id; name = player_name; }
}

public class PhotonMessageInfo
{
	public PhotonPlayer sender;
}

public class PhotonStream
{
	internal List<object> data = new List<object>();
	int read;
	public bool isWriting { get; private set; }
	public PhotonStream(bool writing) { isWriting = writing; }
	public void SendNext(object value) { data.Add(value); }
	public object ReceiveNext() { return data[read++]; }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public PhotonPlayer owner;
	public bool isMine { get { return PhotonNetwork.connected && owner == PhotonNetwork.player; } }

	public void RPC(string method, PhotonTargets target, params object[] parameters)
	{
		foreach (PhotonView view in PhotonNetwork.Views().Where(v => v.viewID == viewID).ToList())
		{
			bool all = target == PhotonTargets.All || target == PhotonTargets.AllBuffered;
			bool others = (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) && view != this;
			bool master = target == PhotonTargets.MasterClient && view == this && PhotonNetwork.isMasterClient;
			if (all || others || master)
				PhotonNetwork.Run(view, method, parameters, true);
		}
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

public static class PhotonNetwork
{
	public static bool connected;
	public static PhotonPlayer player = new PhotonPlayer(-1, "");
	public static bool isMasterClient { get { return connected; } }
	static int last_id;

	static PhotonNetwork() { Loop.frame_end += Serialize; }

	// joins the one room as its master
	public static void Connect(string player_name)
	{
		connected = true;
		player = new PhotonPlayer(1, player_name);
		last_id = 0;
	}

	public static void Disconnect()
	{
		connected = false;
		player = new PhotonPlayer(-1, "");
	}

	internal static IEnumerable<PhotonView> Views()
	{
		return Loop.objects.SelectMany(o => o.components.OfType<PhotonView>()).Where(v => v);
	}

	static IEnumerable<PhotonView> Views(GameObject go)
	{
		return go.transform.Hierarchy().SelectMany(t => t.gameObject.components.OfType<PhotonView>());
	}

	public static GameObject Instantiate(string prefab_name, Vector3 position, Quaternion rotation, int group)
	{
		GameObject prefab = Resources.Load(prefab_name) as GameObject;
		if (!prefab)
		{
			Debug.Log("PhotonNetwork.Instantiate: no prefab '" + prefab_name + "' in Resources");
			return null;
		}
		// the IDs are on the prefab while it is cloned, so that Awake sees them
		foreach (PhotonView view in Views(prefab))
			view.viewID = player.ID * 1000 + ++last_id;
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in Views(prefab))
			view.viewID = 0;
		foreach (PhotonView view in Views(go))
			view.owner = player;
		return go;
	}

	internal static void Run(PhotonView view, string method, object[] parameters, bool rpc)
	{
		Loop.Call(view.gameObject.components.OfType<UnityEngine.MonoBehaviour>(), method,
			m => m.GetParameters().Length == parameters.Length && (!rpc || m.IsDefined(typeof(PunRPC), false)), parameters);
	}

	static void Serialize()
	{
		if (!connected)
			return;
		List<PhotonView> views = Views().ToList();
		foreach (PhotonView view in views.Where(v => v.isMine && v.gameObject.activeInHierarchy))
		{
			PhotonStream write = new PhotonStream(true);
			PhotonMessageInfo info = new PhotonMessageInfo { sender = view.owner };
			Run(view, "OnPhotonSerializeView", new object[] { write, info }, false);
			if (write.data.Count == 0)
				continue;
			foreach (PhotonView remote in views.Where(v => v.viewID == view.viewID && !v.isMine))
				Run(remote, "OnPhotonSerializeView", new object[] { new PhotonStream(false) { data = write.data }, info }, false);
		}
	}
}
