// Named by `using SO.Resources.DummyTranslations;` in 019; the texts themselves stand in ResourceManager.
namespace SO.Resources.DummyTranslations
{
}
