/*
 * Registers AR and reposition listeners as entities in the meta context and exposes that context's
 * AR flag as shared state.
 */
using UnityEngine;

namespace Zalvevex.AR {
	public class ARService {
		Contexts _contexts;

		protected ARService(Contexts contexts) {
			_contexts = contexts;
		}

		public void AddARListener(IARListener listener) {
			// Each call creates a new entity, so registering one listener twice adds two entries.
			_contexts.meta.CreateEntity().AddARListener(listener);
		}

		public void AddRepositionListener(IRepositionListener listener) {
			_contexts.meta.CreateEntity().AddARRepositionListener(listener);
		}

		public void RepositionRequest(Vector3 newPos) {
		}

		public void ShowARHelpers(bool show){
		}

        public bool IsARCompatible() {
            return false;
        }

        public bool IsAR {
            get { return _contexts.meta.flagAR; }
            set { _contexts.meta.flagAR = value; }
        }

		public bool IsDeviceSupported() {
			return false;
		}
	}
}
