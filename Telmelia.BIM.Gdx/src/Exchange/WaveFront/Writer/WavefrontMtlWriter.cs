namespace Telmelia.BIM.Gdx.Exchange.WaveFront.Writer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Represents a writer capable of serializing material definitions formatted according
    /// to Wavefront technology.
    /// </summary>
    public sealed class WavefrontMtlWriter : IDisposable
    {
        private readonly CultureInfo _culture;
        private readonly StreamWriter _writer;
        public bool IsDisposed { get; private set; }

        public WavefrontMtlWriter(Stream target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Invariant culture with no group separator keeps decimals as a dot, so 0.5 is written
            // as "0.5".
            _culture = CultureInfo.InvariantCulture.Clone() as CultureInfo;
            _culture.NumberFormat.NumberGroupSeparator = string.Empty;

            // UTF-8 without a byte order mark so files start directly with keywords.
            var utf8 = new UTF8Encoding(false);
            // The final true leaves the target stream open after disposal; the caller owns it.
            _writer = new StreamWriter(target, utf8, 4096, true)
            {
                NewLine = "\n"
            };
        }

        ~WavefrontMtlWriter()
        {
            // The finaliser never flushes, because the writer may already be finalised; only an
            // explicit Dispose writes buffered text.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // Disposing twice does nothing.
            if (!disposing || IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            // Flush before disposing so buffered lines reach the stream that stays open.
            _writer.Flush();
            _writer.Dispose();

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Writes raw representation of the data. Used only for special occasions.
        /// </summary>
        /// <param name="data">String data representation. Must not contain new line characters.</param>
        public void WriteRaw(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                throw new ArgumentNullException("data");
            }

            // No newline is appended, so the caller controls line endings.
            _writer.Write(data);
        }

        /// <summary>
        /// Writes a new material to the stream. All follow-up properties belong to this material.
        /// </summary>
        public void WriteNewMaterial(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            _writer.WriteLine($@"{WavefrontMtlIdentifiers.NewMtl} {name}");
        }

        /// <summary>
        /// Writes an optional property for material. RGB colors take values from 0.0-1.0 in respective
        /// components.
        /// </summary>
        public void WriteColorAmbient(float r, float g, float b)
        {
            // Components outside 0 to 1 are rejected before anything is written, so a failed call
            // leaves no partial line.
            if (r < 0 || r > 1)
            {
                throw new ArgumentOutOfRangeException("r");
            }

            if (g < 0 || g > 1)
            {
                throw new ArgumentOutOfRangeException("g");
            }

            if (b < 0 || b > 1)
            {
                throw new ArgumentOutOfRangeException("b");
            }

            _writer.WriteLine($@"{WavefrontMtlIdentifiers.ColorAmbient} {r.ToString(_culture)} {g.ToString(_culture)} {b.ToString(_culture)}");
        }
        
        /// <summary>
        /// Writes an optional property for material. RGB colors take values from 0.0-1.0 in respective
        /// components.
        /// </summary>
        public void WriteColorDiffuse(float r, float g, float b)
        {
            if (r < 0 || r > 1)
            {
                throw new ArgumentOutOfRangeException("r");
            }

            if (g < 0 || g > 1)
            {
                throw new ArgumentOutOfRangeException("g");
            }

            if (b < 0 || b > 1)
            {
                throw new ArgumentOutOfRangeException("b");
            }

            _writer.WriteLine($@"{WavefrontMtlIdentifiers.ColorDiffuse} {r.ToString(_culture)} {g.ToString(_culture)} {b.ToString(_culture)}");
        }
        
        /// <summary>
        /// Writes an optional property for material. RGB colors take values from 0.0-1.0 in respective
        /// components. Weight must range from 0 to 1000.
        /// </summary>
        public void WriteColorSpecular(float r, float g, float b, float weight)
        {
            // All four values are validated up front so Ks and Ns are written together or not at
            // all.
            if (r < 0 || r > 1)
            {
                throw new ArgumentOutOfRangeException("r");
            }

            if (g < 0 || g > 1)
            {
                throw new ArgumentOutOfRangeException("g");
            }

            if (b < 0 || b > 1)
            {
                throw new ArgumentOutOfRangeException("b");
            }

            if (weight < 0 || weight > 1000)
            {
                throw new ArgumentOutOfRangeException("weight");
            }

            // Specular colour and its weight are emitted as two consecutive lines.
            _writer.WriteLine($@"{WavefrontMtlIdentifiers.ColorSpecular} {r.ToString(_culture)} {g.ToString(_culture)} {b.ToString(_culture)}");
            _writer.WriteLine($@"{WavefrontMtlIdentifiers.ColorSpecularWeight} {weight.ToString(_culture)}");
        }
        
        /// <summary>
        /// Writes a dissolve value. A value of zero equals to fully translucent material and 1.0
        /// to fully opaque material.
        /// </summary>
        public void WriteDissolve(float value)
        {
            // Range check mirrors the colour components: 0 to 1 inclusive.
            if (value < 0 || value > 1)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            
            _writer.WriteLine($@"{WavefrontMtlIdentifiers.Dissolved} {value.ToString(_culture)}");
        }
        
        /// <summary>
        /// Writes a transparency value. A value of zero equals to fully opaque material and 1.0
        /// to fully translucent material.
        /// </summary>
        public void WriteTransparency(float value)
        {
            if (value < 0 || value > 1)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            
            _writer.WriteLine($@"{WavefrontMtlIdentifiers.Transparency} {value.ToString(_culture)}");
        }

        public void Flush()
        {
            _writer.Flush();
        }
    }
}
