/*
 * Callback signature taking a Sections sender and an IntegrityTestProcessInformation.
 */
namespace ZenmeVel.db
{
    public delegate void WorkIntegrityTestedHandler(Sections sender, IntegrityTestProcessInformation itpi);
}
