// Stand-in for the publisher SDK (AsmodeeNet REST API): a product of the publisher's catalogue.
namespace AsmodeeNet.Network.RestApi
{
    public enum ProductStatus
    {
        AVAILABLE,
        COMING_SOON
    }

    public class ShowcaseProduct
    {
        public ProductStatus Status;
        public string ShopDigitalUrl;
    }
}
