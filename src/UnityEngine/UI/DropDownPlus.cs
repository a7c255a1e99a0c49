/*
 * Dropdown that, after the base handling of each event, raises onHandle with a code: 0 cancel, 1
 * click, 2 submit, 3 select, 4 deselect.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// 下拉菜单控件
    /// </summary>
    public class DropdownPlus : Dropdown
    {
        public DropdownPlus()
        {
        }

        /// <summary>
        /// Listeners receive the code. Assigning a new event replaces every listener, and Awake
        /// replaces any event set before it runs.
        /// </summary>
        public Dropdown.DropdownEvent onHandle { set; get; }

        protected override void Awake()
        {
            base.Awake();
            onHandle = new Dropdown.DropdownEvent();
        }

        /// <summary>
        /// 撤销按钮
        /// </summary>
        public override void OnCancel(BaseEventData eventData)
        {
            base.OnCancel(eventData);
            // Each invoke follows the base call, so listeners see the state the base handling left
            // behind.
            onHandle.Invoke(0);
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            onHandle.Invoke(1);
        }

        /// <summary>
        /// 提交
        /// </summary>
        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            onHandle.Invoke(2);
        }

        /// <summary>
        /// 选择
        /// </summary>
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            onHandle.Invoke(3);
        }

        /// <summary>
        /// 失去选择状态
        /// </summary>
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            onHandle.Invoke(4);
        }
    }
}
