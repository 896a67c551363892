/*
 * Shows a team chat as a pooled scroll list in which three toggles can hide match-result system
 * messages, other system messages, or user messages. LoadView keeps the raw messages for Reload,
 * and both pass them to LoadData, which reverses them, stacks the filters and hands the result to
 * the base list. Each LoadData call remembers which toggles were on, so switching a filter off
 * forces a scroll near the end on the next load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common.GUI;
using Zalvevex.Common;
using Zalvevex.Http;
using TMPro;

namespace Zalvevex.GUI
{
    public class ChatMessageList : ScrollListPooled<ChatMessage>
    {
        [SerializeField]
        protected Toggle _toggleSystemMessages;
        [SerializeField]
        protected Toggle _toggleMatchResultMessages;
        [SerializeField]
        protected Toggle _toggleUserMessages;

        /// <summary>
        /// Raw messages from the last LoadView, reused by Reload so the filters are applied to the
        /// unfiltered set again.
        /// </summary>
        private IEnumerable<ChatMessage> _baseElementsList;
        /// <summary>
        /// These three hold the toggle states from the previous LoadData call; a filter that went
        /// from on to off sets scrollToEnd.
        /// </summary>
        private bool _disableSystemMessages;
        private bool _disableMatchResultMessages;
        private bool _disableUserMessages;

        public override void LoadView(IEnumerable<ChatMessage> elements = null)
        {
            _baseElementsList = elements;

            // Only team members get messages loaded; otherwise the base list is not touched.
            if (Manager<TeamManager>.Instance.UserInTeam)
            {
                LoadData(elements, true);
                if (elements != null && elements.Count() > 1)
                {
                    // Uses the unfiltered count: with 5 messages this scrolls to index 3, the
                    // second-to-last item.
                    ScrollTo(elements.Count() - 2, 0);
                }
            }
            else
            {
                elements = new List<ChatMessage>();
            }

        }

        private void LoadData(IEnumerable<ChatMessage> elements, bool scrollToEnd = false)
        {
            if (elements == null)
            {
                // A null argument reuses the base list's current _elements instead of raw
                // messages, and these are not reversed again.
                elements = _elements;
            }
            else
            {
                elements = elements.Reverse<ChatMessage>();
            }
            if (_toggleMatchResultMessages.isOn)
            {
                // On means hidden: this drops only system messages whose body is Match_MatchWon or
                // Match_MatchLost.
                elements = elements.Where(a => !(a.Type == MessageType.SystemMessage && (a.Body.Equals("Match_MatchWon") || a.Body.Equals("Match_MatchLost"))));
            }
            else if (_disableMatchResultMessages)
            {
                scrollToEnd = true;
            }

            if (_toggleSystemMessages.isOn)
            {
                // Drops every other system message but keeps those two match-result bodies, so the
                // two toggles split system messages between them.
                elements = elements.Where(a => !(a.Type == MessageType.SystemMessage) || (a.Body.Equals("Match_MatchWon") || a.Body.Equals("Match_MatchLost")));
            }
            else if (_disableSystemMessages)
            {
                scrollToEnd = true;
            }

            if (_toggleUserMessages.isOn)
            {
                elements = elements.Where(a => !(a.Type == MessageType.UserMessage));
            }
            else if (_disableUserMessages)
            {
                scrollToEnd = true;
            }

            // Stored after the checks above, so the next call compares against this call's states.
            _disableMatchResultMessages = _toggleMatchResultMessages.isOn;
            _disableSystemMessages = _toggleSystemMessages.isOn;
            _disableUserMessages = _toggleUserMessages.isOn;
            base.LoadView(elements);

            // Count() enumerates the whole deferred Where chain again, so the index reflects the
            // filtered messages.
            if (scrollToEnd && elements.Count() > 1)
            {
                ScrollTo(elements.Count() - 2, 0);
            }
        }

        public virtual void Reload()
        {
            if (Manager<TeamManager>.Instance.UserInTeam)
            {
                LoadData(_baseElementsList, false);
            }
        }
    }
}
