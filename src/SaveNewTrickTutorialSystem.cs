namespace Zalvevex {
	public class SaveNewTrickTutorialSystem : SaveComponentSystem<MetaEntity> {
		/// <summary>
		/// Binds the base save system to the meta context under a fixed key string.
		/// </summary>
		public SaveNewTrickTutorialSystem (Contexts contexts) : base (contexts, contexts.meta, "elmevex.newTrickTutorial") {
		}

		/// <summary>
		/// Supplies a constant component index to the base class on every call.
		/// </summary>
		protected override int GetComponentIDX () {
			return 48;
		}
	}
}
