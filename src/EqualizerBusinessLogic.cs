/*
 * Declares one part of the equalizer logic class, holding its data model.
 */
using TormeraComponents;

internal partial class EqualizerBusinessLogic : IEqualizerBusinessLogic
{
    private EqualizerDataModel dataModel;
}
