/*
 * Holds the shared constants of the cross-device link: message tags, network ports, timing and
 * size limits, per-direction connection caps, and the enums used in messages and state. It also
 * adds two helpers for DIRECTION. Reverse maps a side to its opposite. CheckNearScreenEdge tests
 * whether a point touches the screen edge on a given side, reading the edge values from
 * DisplayUtil on each call.
 */
using RenmeBex.KeyLink.Base.Lib.Hook;
using RenmeBex.Mac.Lib;

namespace KeyLinkCore.CrossGlide.Models;

public static class Constant {
	/// <summary>
	/// 消息包类型
	/// </summary>
	public const string MSG_BEAT = "#Beat";
	public const string MSG_ADD_DEVICE = "#AddDevice";
	public const string MSG_DELETE_DEVICE = "#DeleteDevice";
	public const string MSG_CHANGE_DEVICE_STATE = "#ChangeDeviceState";
	public const string MSG_CHANGE_DEVICE_DIRECTION = "#ChangeDeviceDirection";
	public const string MSG_CHANGE_MOUSE_LOCATED_DEVICE = "#ChangeMouseLocatedDevice";
	
	public const string MSG_CREATE_CONNECTION = "#CreateConnection";
	public const string MSG_UPDATE_CONNECTION = "#UpdateConnection";
	public const string MSG_DELETE_CONNECTION = "#DeleteConnection";
	public const string MSG_CHECK_CONNECTION = "#CheckConnection";
	
	public const string MSG_MOUSE_EVENT = "#MouseEvent";
	public const string MSG_KEYBOARD_EVENT = "#KeyboardEvent";
	public const string MSG_CLIPBOARD_EVENT = "#ClipboardEvent";
	
	/// <summary>
	/// True when the Ctrl limit setting is off, or when it is on and DeviceHook reports Ctrl as
	/// held.
	/// </summary>
	public static bool CheckCtrlEvent => !Global.GlobalSetting.CrossGlideCtrlLimit || DeviceHook.Instance.IsPressCtrl;
	
	/// <summary>
	/// UDP广播端口
	/// </summary>
	public const int UDP__BROADCAST_PORT = 15202;
	
	/// <summary>
	/// UDP消息端口
	/// </summary>
	public const int UDP__MESSAGE_PORT = 15203;
	
	/// <summary>
	/// TCP文件方法端口
	/// </summary>
	public const int TCP__FILE_SEND_PORT = 13487;
	
	/// <summary>
	/// 搜索设备时间：30s
	/// </summary>
	public const int SEARCH_SECONDS = 30;
	
	/// <summary>
	/// 离线标记时间：2s
	/// </summary>
	public const int OFFLINE_SECONDS = 2;

	/// <summary>
	/// 循环等待时间：500ms
	/// </summary>
	public const int SLEEP_TIME_MS = 500;

	/// <summary>
	/// 屏幕边缘容差
	/// </summary>
	public const int SCREEN_EDGE_OFFSET = 1;
	
	/// <summary>
	/// 文件发送最大尺寸：300M
	/// 1024 * 1024 * 300 = 314572800byte
	/// </summary>
	public const long MAX_FILE_LENGTH = 314572800;
	
	/// <summary>
	/// 水平方向最大连接数
	/// </summary>
	public const int HORIZONTAL_MAX_COUNT = 2;
	
	/// <summary>
	/// 垂直方向最大连接数
	/// </summary>
	public const int VERTICAL_MAX_COUNT = 1;
	
	/// <summary>
	/// 全方向最大连接数
	/// </summary>
	public const int MAX_COUNT = 4;
	
	public enum CLIPBOARD_TRANSFER_STATE {
		/// <summary>
		/// 空闲
		/// </summary>
		FREE,
		/// <summary>
		/// 复制
		/// </summary>
		COPIED,
		/// <summary>
		/// 繁忙
		/// </summary>
		BUSY,
		/// <summary>
		/// 溢出
		/// </summary>
		OVERSIZE,
	}
	
	public enum CLIPBOARD_EVENT {
		TEXT_UPDATE,
		FILE_TRANSFER_START,
		FILE_TRANSFER_END,
	}

	public enum MOUSE_EVENT {
		MOVE,
		DOWN,
		SCROLL,
		REPOSITION
	}
	
	public enum EVENT_TYPE {
		REQUEST,
		RESPONSE,
		CANCEL,
	}
	
	public enum CrossGlideEventType {
		Find,
		Request,
		CancelRequest,
		
		Response_Success,
		Response_Mismatch,
		Response_Connected,
		Response_ConnectionRejected,
		Response_ConnectionCountMax,
		Refresh,
		FileTransform,
		FileTooLarge,
	}

	/// <summary>
	/// 以服务端的角度：
	/// 左边连接的机器所处的相对位置：相对服务端这台机器，同理右边连接的机器就是 右 边的机器
	/// </summary>
	public enum DIRECTION {
		TOP,
		BOTTOM,
		LEFT,
		RIGHT,
		NONE
	}
	
	public const int SIGNAL_TRANSFER_END = -1;
		
	public const int SIGNAL_TRANSFER_EMPTY_DIR = -2;

	public const int SIGNAL_TRANSFER_EMPTY_FILE = -3;

	public const int SIGNAL_TRANSFER_FILE = -4;

	/// <summary>
	/// Maps each side to its opposite, and NONE or any other value returns NONE.
	/// </summary>
	public static Constant.DIRECTION Reverse(this Constant.DIRECTION direction) {
		switch (direction) {
			case Constant.DIRECTION.TOP: return Constant.DIRECTION.BOTTOM;
			case Constant.DIRECTION.BOTTOM: return Constant.DIRECTION.TOP;
			case Constant.DIRECTION.LEFT: return Constant.DIRECTION.RIGHT;
			case Constant.DIRECTION.RIGHT: return Constant.DIRECTION.LEFT;
		}

		return Constant.DIRECTION.NONE;
	}
	
	/// <summary>
	/// Returns true when the point lies within SCREEN_EDGE_OFFSET (1) of the edge on the given
	/// side. It also sets value to the coordinate along that edge: x for TOP and BOTTOM, y for LEFT
	/// and RIGHT.
	/// </summary>
	public static bool CheckNearScreenEdge(int x, int y, Constant.DIRECTION direction, out int value) {
		(int left, int top, int right, int bottom) = DisplayUtil.GetScreenEdge();
		value = 0;
		bool flag = false;
		switch (direction) {
			case Constant.DIRECTION.TOP:
				// Example: with top at 0, y = 1 gives 1 - 1 = 0 <= 0 and matches, while y = 2
				// gives 1 and does not. BOTTOM and RIGHT mirror this by adding 1 and comparing
				// against bottom and right.
				if (y - SCREEN_EDGE_OFFSET <= top) {
					value = x;
					flag = true;
				}
				break;
			case Constant.DIRECTION.BOTTOM:
				if (y + SCREEN_EDGE_OFFSET >= bottom) {
					value = x;
					flag = true;
				}
				break;
			case Constant.DIRECTION.LEFT:
				if (x - SCREEN_EDGE_OFFSET <= left) {
					value = y;
					flag = true;
				}
				break;
			case Constant.DIRECTION.RIGHT:
				if (x + SCREEN_EDGE_OFFSET >= right) {
					value = y;
					flag = true;
				}
				break;
		}
		// For NONE no case matches, so the result is false and value stays 0.
		return flag;
	}
}
