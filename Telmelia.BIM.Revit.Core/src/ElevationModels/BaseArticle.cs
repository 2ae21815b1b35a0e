using System;

namespace Telmelia.BIM.Revit.Core.ElevationModels {
    /// <summary>
    /// Represents the abstract base article.
    /// </summary>
    public abstract class BaseArticle {
        #region Public Properties

        /// <summary>
        /// Gets the supplier key.
        /// </summary>
        /// <value>The supplier key.</value>
        public string SupplierKey { get; }

        /// <summary>
        /// Gets the supplier.
        /// </summary>
        /// <value>The supplier.</value>
        public string Supplier { get; }

        /// <summary>
        /// Gets the article key.
        /// </summary>
        /// <value>The article key.</value>
        public string ArticleKey { get; }

        /// <summary>
        /// Gets the article description.
        /// </summary>
        /// <value>The article description.</value>
        public string ArticleDescription { get; }
        /// <summary>
        /// Gets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int Quantity { get; }

        #endregion

        #region BaseArticle Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseArticle" /> class.
        /// </summary>
        /// <param name="supplierKey">The supplier key.</param>
        /// <param name="supplier">The supplier.</param>
        /// <param name="articleKey">The article key.</param>
        /// <param name="articleDescription">The article description.</param>
        /// <param name="quantity">The quantity.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if supplierKey, supplier, articleKey or articleDescription is null.
        /// </exception>
        protected BaseArticle(string supplierKey, string supplier, string articleKey, string articleDescription, int quantity) {
            // The four strings are required and may be empty. Quantity is not range-checked, so
            // zero or negative values are accepted.
            SupplierKey = supplierKey ?? throw new ArgumentNullException(nameof(supplierKey));
            Supplier = supplier ?? throw new ArgumentNullException(nameof(supplier));
            ArticleKey = articleKey ?? throw new ArgumentNullException(nameof(articleKey));
            ArticleDescription = articleDescription ?? throw new ArgumentNullException(nameof(articleDescription));
            Quantity = quantity;
        }

        #endregion
    }
}
