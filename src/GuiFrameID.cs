/*
 * Identifies a UI page. Each member but Null names the page's prefab under GUI/GuiWrapper; Null,
 * the default, stands for "no page" and, passed to SwitchWrapper, for going back.
 */
public enum GuiFrameID
{
    Null = 0,
    LoginFrameWrapper,
    LoadingFrameWrapper,
    MainFrameWrapper,
    RunFrameWrapper,
    ResultFrameWrapper,
    GrowUpFrameWrapper,
    ShopFrameWrapper,
    PlaygroundFrameWrapper,
    PrepareFrameWrapper,
    SaveFailFrameWrapper,
    FittingRoomFrameWrapper,
    CommonTipFrameWrapper,
    SkyFrameWrapper,
    RewardFrameWrapper
}
