/*
 * Pushes the current friends list to every UI display once a friends-list update request reaches
 * Idle. The injected helper converts all friends-list element entities into UserResult objects,
 * and each UI entity with a display component gets that list through its listener.
 */
using Entitas;
using System.Collections.Generic;
using Zenject;
using Zalvevex.SocialSystems.Services;
using Zalvevex.Http;

namespace Zalvevex.SocialSystems.Facebook {
    public class RefreshFriendsListDisplaysSystem : ReactiveSystem<MetaEntity> {
        [Inject]
        FriendsHelperService _friendsHelper;

        Contexts _contexts;
        IGroup<UiEntity> _displaysGroup;
        IGroup<MetaEntity> _userResultGroup;

        public RefreshFriendsListDisplaysSystem(Contexts contexts) : base(contexts.meta) {
            _contexts = contexts;
            _displaysGroup = _contexts.ui.GetGroup(UiMatcher.FriendsListDisplay);
            _userResultGroup = _contexts.meta.GetGroup(MetaMatcher.FriendsListElement);
        }

        /// <summary>
        /// Collects meta entities when the request component is added, so Execute runs only after
        /// such changes.
        /// </summary>
        protected override ICollector<MetaEntity> GetTrigger(IContext<MetaEntity> context) {
            return context.CreateCollector(MetaMatcher.RequestFriendsListUpdate);
        }

        /// <summary>
        /// Checks the context's unique request component rather than the collected entity, so no
        /// refresh happens while its state is anything but Idle.
        /// </summary>
        protected override bool Filter(MetaEntity entity) {
            return _contexts.meta.requestFriendsListUpdate.state == RequestState.Idle;
        }

        protected override void Execute(List<MetaEntity> entities) {
            UiEntity[] displayEntities = _displaysGroup.GetEntities();
            MetaEntity[] userResultEntities = _userResultGroup.GetEntities();

            List<UserResult> friendsList = _friendsHelper.EntityToUserResult(userResultEntities);

            RefreshListDisplays(displayEntities, friendsList);
        }
        
        /// <summary>
        /// Every display receives the same list instance; with no displays, nothing happens.
        /// </summary>
        static void RefreshListDisplays(UiEntity[] displayEntities, List<UserResult> friendsList) {
            foreach(UiEntity displayEntity in displayEntities) {
                displayEntity.friendsListDisplay.listener.FacebookFriendsListChanged(friendsList);
            }
        }
    }

    [Ui]
    public class FriendsListDisplayComponent : IComponent {
        public IFriendsListDisplay listener;
    }
}
