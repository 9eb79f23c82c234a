/*
 * One star rank of a combiner, as held in CombinerIdentity.starLevels: the star count, rank-up
 * costs and time, and the technique ids tied to it. The techniques property turns those ids into
 * TechniqueTemplate objects from GameConfig and caches them.
 */
using System;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
	public class CombinerStarLevelTemplate : RakshaItem {

		// Members
		public int stars;
		public Resource[] costs = new Resource[0];
		public int rankUpTimeSeconds;
		public string[] techniques_ids = new string[0];

		private TechniqueTemplate[] _techniques;

		[JsonIgnore]
		public TechniqueTemplate[] techniques
		{
			get {
				// Recomputed only when there is no cache or the number of ids changed. Each id
				// maps, in order, through GetTechniqueTemplateById.
				if (_techniques == null || _techniques.Length != techniques_ids.Length) {
					var _db = GetDb<GameConfig>();
					_techniques = Array.ConvertAll(techniques_ids, _db.GetTechniqueTemplateById);
				}
				return _techniques;
			}
		}

		public CombinerStarLevelTemplate()
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// field: stars
				case 1: {
					this.stars = _input.ReadInt();
					break;
				}
				// field: costs
				case 2: {
					this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
					break;
				}
				// field: rankUpTimeSeconds
				case 3: {
					this.rankUpTimeSeconds = _input.ReadInt();
					break;
				}
				// field: techniques_ids
				case 4: {
					this.techniques_ids = _input.ReadStrings();
					break;
				}
				default: {
					// Read the value and do nothing with it.
					_input.Skip();
					break;
				}
			} // switch
		}

		/// <summary>
		/// Zero stars and a zero rank-up time are omitted and read back as 0. Costs and
		/// techniques_ids are passed to the output every time.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (this.stars != 0) {
				_output.Write(1, this.stars);
			}
			_output.Write(2, this.costs);
			if (this.rankUpTimeSeconds != 0) {
				_output.Write(3, this.rankUpTimeSeconds);
			}
			_output.Write(4, this.techniques_ids);
		}
	}
}
