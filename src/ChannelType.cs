/// <summary>
/// Distribution channel of the build; the activity sends it to AdManager.GetChannel as its number.
/// </summary>
public enum ChannelType
{
    ChannelType_Nothing = 0,
    ChannelType_Mi = 1,
    ChannelType_Meta = 2,
    ChannelType_Oppo = 3,
    ChannelType_Vivo = 4,
    ChannelType_HuaWei = 5,
    ChannelType_Pangle = 6,
}
