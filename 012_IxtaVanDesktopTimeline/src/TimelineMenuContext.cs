/*
 * Holds the enabled and visible flags for each entry of a timeline right-click menu and raises
 * change notifications so a bound menu can follow them. UpdateAnimation works the flags out from
 * the selected uids in an XSequence: the grouping options, click or auto trigger, and the
 * always-on tool, move and delete entries. UpdateTag sets the two tag flags. Both write the
 * backing fields directly, so a caller follows them with UpdateNotify, which stores the menu type
 * and raises PropertyChanged for every flag. Each getter ANDs its field with MenuType, so
 * animation entries read false on a tag menu, and tag entries read false on an animation menu.
 */
using IxtaVan.Desktop.Timeline;
using CommunityToolkit.Mvvm.ComponentModel;
using TorriTro.TimeAxis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Timeline
{
    /// <summary>
    /// Selects which set of flags the getters let through: the Animation entries or the Tag
    /// entries.
    /// </summary>
    public enum TimelineMenuType
    {
        Animation,
        Tag,
        // the names the timeline editor (TimelineS2) passes: the track area and the marker strip
        Timeline = Animation,
        InformationPanel = Tag
    }

    public class TimelineMenuContext : ObservableObject
    {
        #region Fileds

        /// <summary>
        /// Raw states written by UpdateAnimation and UpdateTag without notification; the matching
        /// properties gate them on MenuType.
        /// </summary>
        private bool _openEffectPanelEnable;
        private bool _renameEnable;
        private bool _groupVisible;
        private bool _makeGroupEnable;
        private bool _makeLargerGroupEnable;
        private bool _pickAwayFromGroupEnable;
        private bool _ungroupEnable;
        private bool _toolVisible;
        private bool _isClickTriggerEnable;
        private bool _isAutoTriggerEnable;
        private bool _selectShapeEnable;
        private bool _operationVisible;
        private bool _moveToBeforeItemStartEnable;
        private bool _moveToBeforeItemEndEnable;
        private bool _deleteVisible;
        private bool _deleteEnable;
        private bool _tagEnable;
        private bool _tagEditEnable;
        public double RightClickTick;
        public XTagItem SelectedItem;
        public TimelineMenuType MenuType;

        #endregion

        #region Properties

        public bool OpenEffectPanelEnable
        {
            // Every flag below follows this pattern: the setter stores and notifies through
            // SetProperty, and the getter reports true only when the field is true and the menu is
            // of the matching type.
            get => _openEffectPanelEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _openEffectPanelEnable, value);
        }

        public bool RenameEnable
        {
            get => _renameEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _renameEnable, value);
        }

        public bool GroupVisible
        {
            get => _groupVisible && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _groupVisible, value);
        }

        public bool MakeGroupEnable
        {
            get => _makeGroupEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _makeGroupEnable, value);
        }

        public bool MakeLargerGroupEnable
        {
            get => _makeLargerGroupEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _makeLargerGroupEnable, value);
        }

        public bool PickAwayFromGroupEnable
        {
            get => _pickAwayFromGroupEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _pickAwayFromGroupEnable, value);
        }

        public bool UngroupEnable
        {
            get => _ungroupEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _ungroupEnable, value);
        }

        public bool ToolVisible
        {

            get => _toolVisible && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _toolVisible, value);
        }

        public bool IsClickTriggerEnable
        {
            get => _isClickTriggerEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _isClickTriggerEnable, value);
        }

        public bool IsAutoTriggerEnable
        {
            get => _isAutoTriggerEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _isAutoTriggerEnable, value);
        }


        public bool SelectShapeEnable
        {
            get => _selectShapeEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _selectShapeEnable, value);
        }

        public bool OperationVisible
        {
            get => _operationVisible && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _operationVisible, value);
        }

        public bool MoveToBeforeItemStartEnable
        {
            get => _moveToBeforeItemStartEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _moveToBeforeItemStartEnable, value);
        }
        public bool MoveToBeforeItemEndEnable
        {
            get => _moveToBeforeItemEndEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _moveToBeforeItemEndEnable, value);
        }

        public bool DeleteVisible
        {
            get => _deleteVisible && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _deleteVisible, value);
        }

        public bool DeleteEnable
        {
            get => _deleteEnable && MenuType == TimelineMenuType.Animation;
            set => SetProperty(ref _deleteEnable, value);
        }

        public bool TagEnable
        {
            // Tag flags use the opposite gate, so they read false whenever MenuType is Animation.
            get => _tagEnable && MenuType == TimelineMenuType.Tag;
            set => SetProperty(ref _tagEnable, value);
        }

        public bool TagEditEnable
        {
            get => _tagEditEnable && MenuType == TimelineMenuType.Tag;
            set => SetProperty(ref _tagEditEnable, value);
        }

        #endregion
        private bool _isValid;

        /// <summary>
        /// False after UpdateAnimation gets a null range, and true after any non-null range,
        /// including an empty one.
        /// </summary>
        public bool IsValid { get => _isValid; set => SetProperty(ref _isValid, value); }

        /// <summary>
        /// Works out the animation flags from the selected uids. Only top-level nodes count towards
        /// effectCount and groupCount. For example, one top-level group plus two loose effects
        /// gives groupCount 1 and effectCount 2, so MakeGroup is off because a group is selected,
        /// and MakeLargerGroup is on because 1 + 2 &gt;= 2. Two loose effects alone turn MakeGroup
        /// on.
        /// </summary>
        public TimelineMenuContext UpdateAnimation(XSequence sequence, int[] effectRange)
        {
            // A null range means nothing is selected: every flag is cleared through the property
            // setters, which do notify, and the method returns early.
            if (effectRange == null)
            {
                DisableAll();
                IsValid = false;
                return this;
            }
            IsValid = true;
            var hasChild = false;
            var hasGroup = false;
            var hasLooseEffect = false;
            // Top-level groups whose own uid is in the selection; a child uid selected on its own
            // does not count here.
            var effectges = sequence.Nodes.OfType<XGroup>().Where(g => effectRange.Contains(g.UID)).ToArray();
            // for disable features
            hasChild = HasChild(sequence, effectRange);
            hasGroup = effectges.Any();
            hasLooseEffect = effectRange.Any(uid => sequence.Nodes.OfType<XEffect>().Any(n => n.UID == uid));

            var effectCount = effectRange.Count(uid => sequence.Nodes.OfType<XEffect>().Any(n => n.UID == uid));
            var groupCount = effectges.Count();

            // Pick-away is offered only when the ids yield group children through GetEffectChild
            // and the selection holds no top-level group and no loose effect.
            var canPickAway = hasChild && !hasGroup && !hasLooseEffect;

            // update states

            _openEffectPanelEnable = true;
            _renameEnable = true;
            _makeGroupEnable = hasLooseEffect && !hasGroup && effectCount >= 2;
            _makeLargerGroupEnable = hasGroup && groupCount + effectCount >= 2;
            _pickAwayFromGroupEnable = canPickAway;
            _ungroupEnable = hasGroup;
            // Reads the fields rather than the gated properties, so the result does not depend on
            // MenuType at the time of this call; the GroupVisible getter applies the gate.
            _groupVisible = _makeGroupEnable || _makeLargerGroupEnable || _pickAwayFromGroupEnable || _ungroupEnable;
            // Tri-state: all click-triggered gives true, all auto gives false, and mixed or empty
            // gives null. The option matching the current state is disabled, so an all-click
            // selection leaves only the auto entry enabled, and null enables both.
            var isClick = GetTriggerIsClick(sequence, effectRange);
            _isClickTriggerEnable = isClick != true;
            _isAutoTriggerEnable = isClick != false;

            _selectShapeEnable = true;
            _toolVisible = true;
            _moveToBeforeItemStartEnable = true;
            _moveToBeforeItemEndEnable = true;
            _operationVisible = true;
            _deleteEnable = true;
            _deleteVisible = true;

            return this;
        }

        /// <summary>
        /// Collects IsClickTriggered from top-level effects and from group children whose own uid
        /// is selected. A selected group uid contributes nothing unless its children are also
        /// selected. Distinct reduces the list, so a single value means a uniform state: [true,
        /// true] gives true and [true, false] gives null.
        /// </summary>
        private bool? GetTriggerIsClick(XSequence sequence, int[] effectRange)
        {
            if (effectRange == null)
            {
                return null;
            }
            if (effectRange.Length == 0)
            {
                return null;
            }
            var statList = new List<bool?>();
            foreach (var node in sequence.Nodes)
            {
                if (node is XEffect)
                {
                    if (effectRange.Contains(node.UID))
                    {
                        var effect = node as XEffect;
                        statList.Add(effect.IsClickTriggered);
                    }
                }
                else if (node is XGroup)
                {
                    foreach (var child in (node as XGroup).Children)
                    {
                        if (effectRange.Contains(child.UID))
                        {
                            statList.Add(child.IsClickTriggered);
                        }
                    }
                }
            }
            if (statList == null)
            {
                return null;
            }
            if (statList.Count == 0)
            {
                return null;
            }
            var statSet = statList.Distinct();
            if (statSet.Count() > 1)
            {
                return null;
            }
            return statSet.FirstOrDefault();
        }

        /// <summary>
        /// Edit mode and plain mode are exclusive, so exactly one of the two tag flags is set. Like
        /// UpdateAnimation, it writes fields only, so UpdateNotify must follow.
        /// </summary>
        public TimelineMenuContext UpdateTag(bool isEdit)
        {
            _tagEnable = !isEdit;
            _tagEditEnable = isEdit;
            return this;
        }

        /// <summary>
        /// Sets MenuType first because every getter depends on it, then raises PropertyChanged for
        /// each flag so bindings re-read the gated values.
        /// </summary>
        public void UpdateNotify(TimelineMenuType type)
        {
            MenuType = type;
            OnPropertyChanged("OpenEffectPanelEnable");
            OnPropertyChanged("RenameEnable");
            OnPropertyChanged("MakeGroupEnable");
            OnPropertyChanged("MakeLargerGroupEnable");
            OnPropertyChanged("PickAwayFromGroupEnable");
            OnPropertyChanged("UngroupEnable");
            OnPropertyChanged("GroupVisible");
            OnPropertyChanged("IsClickTriggerEnable");
            OnPropertyChanged("IsAutoTriggerEnable");
            OnPropertyChanged("SelectShapeEnable");
            OnPropertyChanged("ToolVisible");
            OnPropertyChanged("MoveToBeforeItemEndEnable");
            OnPropertyChanged("MoveToBeforeItemStartEnable");
            OnPropertyChanged("OperationVisible");
            OnPropertyChanged("DeleteEnable");
            OnPropertyChanged("DeleteVisible");
            OnPropertyChanged("TagEnable");
            OnPropertyChanged("TagEditEnable");
        }

        #region WhatEver
        /// <summary>
        /// True when sequence.GetEffectChild yields at least one item for the ids.
        /// </summary>
        private bool HasChild(XSequence sequence, IEnumerable<int> ids)
        {
            return sequence.GetEffectChild(ids).Any();
        }

        /// <summary>
        /// Reads the gated properties, so on a Tag menu every animation entry counts as false and
        /// the answer depends on the tag flags alone.
        /// </summary>
        public bool IsAllFalse()
        {
            return (new bool[] {
                RenameEnable,OpenEffectPanelEnable,RenameEnable,MakeGroupEnable,MakeLargerGroupEnable,PickAwayFromGroupEnable,
                UngroupEnable,GroupVisible,IsClickTriggerEnable,IsAutoTriggerEnable,SelectShapeEnable,ToolVisible,
                MoveToBeforeItemStartEnable,MoveToBeforeItemEndEnable,OperationVisible,DeleteEnable,DeleteVisible,TagEnable,TagEditEnable})
                .All(i => !i);
        }

        /// <summary>
        /// Uses the setters, so each flag that changes raises its own notification without needing
        /// UpdateNotify.
        /// </summary>
        private void DisableAll()
        {
            OpenEffectPanelEnable = false;
            RenameEnable = false;
            MakeGroupEnable = false;
            MakeLargerGroupEnable = false;
            PickAwayFromGroupEnable = false;
            UngroupEnable = false;
            GroupVisible = false;
            IsClickTriggerEnable = false;
            IsAutoTriggerEnable = false;
            SelectShapeEnable = false;
            ToolVisible = false;
            MoveToBeforeItemEndEnable = false;
            MoveToBeforeItemStartEnable = false;
            OperationVisible = false;
            DeleteEnable = false;
            DeleteVisible = false;
            TagEnable = false;
            TagEditEnable = false;
        }
        #endregion
    }
}
