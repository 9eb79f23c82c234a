/*
 * A requirement that a quest, named by id, be in a given QuestStates value; the quest itself is
 * looked up lazily from GameConfig.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class QuestStateRequirement : RequirementTemplate {

		// Members
		public string quest_id = "";
		public QuestStates state;

		private QuestTemplate _quest;

		[JsonIgnore]
		public QuestTemplate quest
		{
			get {
				// The lookup repeats only when _IsPropertyDirty reports the cache against
				// quest_id.
				if (_IsPropertyDirty(_quest, quest_id)) {
					_quest = GetDb<GameConfig>().GetQuestById(quest_id);
				}
				return _quest;
			}
		}

		public QuestStateRequirement()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: quest_id
				case 3: {
					this.quest_id = _input.ReadString();
					break;
				}
				// field: state
				case 4: {
					this.state = (QuestStates)_input.ReadInt();
					break;
				}
				default: {
					base.ReadKey(_key, _input);
					break;
				}
			} // switch
		}

		public override void Write(ProtoOutput _output)
		{
			base.Write(_output);
			if (!string.IsNullOrEmpty(this.quest_id)) {
				_output.Write(3, this.quest_id);
			}
			// LOCKED is the default 0, so a LOCKED requirement writes no key 4 and reads back as
			// LOCKED.
			if (this.state != default(QuestStates)) {
				_output.Write(4, (int)this.state);
			}
		}
	}
}
