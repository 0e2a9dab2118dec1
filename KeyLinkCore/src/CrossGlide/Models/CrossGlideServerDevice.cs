/*
 * Extends a device with the server's view of the layout: a list of attached devices for each side,
 * and the ID of the device holding the mouse. Each list is treated as a chain running outward from
 * the server, which GetNeighborDevice walks and where it skips devices that are not valid.
 * IdleDirection picks a free side under the caps in Constant.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static KeyLinkCore.CrossGlide.Models.Constant;

namespace KeyLinkCore.CrossGlide.Models;

/// <summary>
/// 服务端记录的数据结构
/// </summary>
public class CrossGlideServerDevice : CrossGlideDevice {
	public string MouseLocatedDeviceID { get; set; } = string.Empty;
	
	/// <summary>
	/// Replace makes Json.NET build the dictionary from the JSON instead of filling the four
	/// default lists.
	/// </summary>
	[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
	public readonly Dictionary<DIRECTION, List<CrossGlideDevice>> Connections = new Dictionary<DIRECTION, List<CrossGlideDevice>> {
		{ DIRECTION.RIGHT, new List<CrossGlideDevice>() },
		{ DIRECTION.LEFT, new List<CrossGlideDevice>() },
		{ DIRECTION.TOP, new List<CrossGlideDevice>() },
		{ DIRECTION.BOTTOM, new List<CrossGlideDevice>() }
	};

	public CrossGlideServerDevice() { }
	
	public CrossGlideServerDevice(CrossGlideDevice device) : base(device) { }
	
	[JsonIgnore]
	public Constant.DIRECTION IdleDirection {
		// The total cap of 4 is checked first, then right, left, top and bottom against caps of 2,
		// 2, 1 and 1. With two devices on both left and right, the result is NONE even though top
		// and bottom are empty.
		get {
			if(this.ConnectionCount >= Constant.MAX_COUNT) return DIRECTION.NONE;
			if(this.Connections[DIRECTION.RIGHT].Count < Constant.HORIZONTAL_MAX_COUNT) return DIRECTION.RIGHT;
			if(this.Connections[DIRECTION.LEFT].Count < Constant.HORIZONTAL_MAX_COUNT) return DIRECTION.LEFT;
			if(this.Connections[DIRECTION.TOP].Count < Constant.VERTICAL_MAX_COUNT) return DIRECTION.TOP;
			if(this.Connections[DIRECTION.BOTTOM].Count < Constant.VERTICAL_MAX_COUNT) return DIRECTION.BOTTOM;
			return DIRECTION.NONE;
		}
	}

	[JsonIgnore]
	public int ConnectionCount =>
		this.Connections[DIRECTION.RIGHT].Count + this.Connections[DIRECTION.LEFT].Count +
		this.Connections[DIRECTION.TOP].Count + this.Connections[DIRECTION.BOTTOM].Count;


	public DIRECTION GetDevice(string id, string ip, out CrossGlideDevice dev) {
		foreach (var side in this.Connections) {
			foreach (var device in side.Value) {
				if (device.Check(id, ip)) {
					dev = device;
					return side.Key;
				}
			}
		}

		dev = null;
		return DIRECTION.NONE;
	}
	
	/// <summary>
	/// Example with RIGHT = [A, B]: the server's right neighbor is A, A's is B, and B has none.
	/// Going left, B's neighbor is A and A's is the server, because A sits first in the reverse
	/// list.
	/// </summary>
	public CrossGlideDevice GetNeighborDevice(CrossGlideDevice device, DIRECTION direction) {
		if (device == null || direction == DIRECTION.NONE) {
			return null;
		}

		CrossGlideDevice neighborDevice = null; // 相邻设备
		if (device.Equals(this)) {
			neighborDevice = this.Connections[direction].Count > 0 ? this.Connections[direction].First() : null;
		} else {
			if (this.Connections[direction].Count > 0) {
				int current = this.Connections[direction].FindIndex(d => d.Equals(device));
				if (current >= 0 && current + 1 < this.Connections[direction].Count) {
					neighborDevice = this.Connections[direction][current + 1];
				}
			}
			
			if (neighborDevice == null) {
				var reverseDir = direction.Reverse();
				if (this.Connections[reverseDir].Count > 0) {
					int current = this.Connections[reverseDir].FindIndex(d => d.Equals(device));
					if (current == 0) {
						neighborDevice = this;
					} else if (current - 1 >= 0) {
						neighborDevice = this.Connections[reverseDir][current - 1];
					}
				}
			}
		}

		// An invalid neighbor is passed over by asking for its own neighbor in the same direction,
		// until a valid device or null is reached.
		while (neighborDevice != null && !neighborDevice.IsValid) {
			neighborDevice = GetNeighborDevice(neighborDevice, direction);
		}
		
		return neighborDevice;
	}
	
	/// <summary>
	/// Matches by ID alone: the server itself first, then the first connected device with that ID.
	/// An empty ID gives null.
	/// </summary>
	public CrossGlideDevice GetMouseLocatedDevice() {
		if (string.IsNullOrEmpty(this.MouseLocatedDeviceID)) {
			return null;
		}
		
		if (this.MouseLocatedDeviceID == this.ID) {
			return this;
		}
		
		foreach (var side in this.Connections) {
			foreach (var device in side.Value) {
				if (device.ID == MouseLocatedDeviceID) {
					return device;
				}
			}
		}

		return null;
	}
	
	public void UpdateAll(CrossGlideServerDevice server) {
		this.IsActive = server.IsActive;
		this.IsOnline = server.IsOnline;
		this.LastUpdateTime = server.LastUpdateTime;
		this.MouseLocatedDeviceID = server.MouseLocatedDeviceID;
		
		// The lists are cleared and refilled rather than replaced, so the same list instances are
		// kept while the device objects are shared with the source. ID, IP and Name stay
		// unchanged.
		this.Connections[DIRECTION.TOP].Clear();
		this.Connections[DIRECTION.BOTTOM].Clear();
		this.Connections[DIRECTION.LEFT].Clear();
		this.Connections[DIRECTION.RIGHT].Clear();
		
		this.Connections[DIRECTION.TOP].AddRange(server.Connections[DIRECTION.TOP]);
		this.Connections[DIRECTION.BOTTOM].AddRange(server.Connections[DIRECTION.BOTTOM]);
		this.Connections[DIRECTION.LEFT].AddRange(server.Connections[DIRECTION.LEFT]);
		this.Connections[DIRECTION.RIGHT].AddRange(server.Connections[DIRECTION.RIGHT]);
	}
}
