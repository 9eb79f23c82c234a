/*
 * Holds one quest definition and reads and writes it as tagged fields on a proto stream. ReadKey
 * is called once per incoming tag and fills the matching field, and Write emits the same tags, so
 * the two must keep their tag numbers in step. The icon and the show switch are stored only as
 * ids. They are resolved through the game config when their properties are read.
 */
using System;
using raksha;
using JsonFx.Json;
using com.torvinex.wolf.config;

public class QuestTemplate : DerivedRakshaItem {

	// Members
	public string id = "";
	public string name = "";
	public string desc = "";
	public string icon_id = "";
	public bool hidden;
	public BaseReward[] rewards = new BaseReward[0];
	public string showSwitch_id = "";
	public string upgradePath = "";

	private UnityAsset _icon;

	/// <summary>
	/// Excluded from JSON. The asset is fetched from icon_id when _IsPropertyDirty reports the
	/// cached one stale; otherwise the cached value is returned.
	/// </summary>
	[JsonIgnore]
	public UnityAsset icon
	{
		get {
			if (_IsPropertyDirty(_icon, icon_id)) {
				_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
			}
			return _icon;
		}
	}

	private PlayerSwitch _showSwitch;

	[JsonIgnore]
	public PlayerSwitch showSwitch
	{
		get {
			if (_IsPropertyDirty(_showSwitch, showSwitch_id)) {
				_showSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(showSwitch_id);
			}
			return _showSwitch;
		}
	}

	public QuestTemplate()
	{
	}

	public static QuestTemplate ReadAndCreate(ProtoInput _input) {
		return Create<QuestTemplate>(_input);
	}

	protected override void ReadKey(int _key, ProtoInput _input) {
		switch (_key) {
			// field: id
			case 2: {
				this.id = _input.ReadString();
				break;
			}
			// field: name
			case 3: {
				this.name = _input.ReadString();
				break;
			}
			// field: desc
			case 4: {
				this.desc = _input.ReadString();
				break;
			}
			// field: icon_id
			case 5: {
				this.icon_id = _input.ReadString();
				break;
			}
			// field: hidden
			case 6: {
				this.hidden = _input.ReadBool();
				break;
			}
			// field: rewards
			case 7: {
				this.rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
				break;
			}
			// field: showSwitch_id
			case 8: {
				this.showSwitch_id = _input.ReadString();
				break;
			}
			// field: upgradePath
			case 9: {
				this.upgradePath = _input.ReadString();
				break;
			}
			default: {
				// Read the value and do nothing with it.
				_input.Skip();
				break;
			}
		} // switch
	}

	public override void Write(ProtoOutput _output)
	{
		// The base class's part goes out before this class's tags.
		base.Write(_output);
		// Empty strings and false are left out. A reader then keeps the field defaults ("" and
		// false), so the values come back unchanged. rewards is written every time.
		if (!string.IsNullOrEmpty(this.id)) {
			_output.Write(2, this.id);
		}
		if (!string.IsNullOrEmpty(this.name)) {
			_output.Write(3, this.name);
		}
		if (!string.IsNullOrEmpty(this.desc)) {
			_output.Write(4, this.desc);
		}
		if (!string.IsNullOrEmpty(this.icon_id)) {
			_output.Write(5, this.icon_id);
		}
		if (this.hidden) {
			_output.Write(6, this.hidden);
		}
		_output.Write(7, this.rewards);
		if (!string.IsNullOrEmpty(this.showSwitch_id)) {
			_output.Write(8, this.showSwitch_id);
		}
		if (!string.IsNullOrEmpty(this.upgradePath)) {
			_output.Write(9, this.upgradePath);
		}
	}
}
