using UnityEngine;

/// <summary>
/// 简单复选框：与 UICheckbox 相同（isChecked，状态改变时向 eventReceiver 发送 functionName(bool)）
/// </summary>
public class UISimpleCheckbox : UICheckbox {
}
