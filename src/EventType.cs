public enum EventType
{
	ShowLoadingCanvas,//是否显示加载界面
	OnMainLoginClick,//点击了一级登录界面入口按钮
}
