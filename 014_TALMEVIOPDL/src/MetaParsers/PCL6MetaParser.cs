using System;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.PDL.PCL6;
using TALMEVIO.PDL.PCL6.Values;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PCL6MetaParser : ILanguageMetadataParser
  {
    public PDLType PDLType => PDLType.PCL6;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // Set only by the header callback; if the parser never reaches a header it stays false.
      bool validHdrFound = false;

      PCL6Parser parser = new PCL6Parser()
      {
        HeaderHandler = (hdr) =>
        {
          validHdrFound = !hdr.IsInvalid;
          // Returning true from the header handler lets the parser stop once the header has been
          // seen.
          return true;
        }
      };

      int bytesProcessed = parser.Process(buffer, 0, buffer.Length);

      // Both conditions are required, so an empty buffer or a buffer the parser could not consume
      // never matches, even when a header was flagged.
      return BoolTask.From(
        (bytesProcessed != 0) &&
        validHdrFound);
    }

    public async Task PopulateMetadata(PDLMetadata metadata, PDLParseState state)
    {
      // Carries the last SetColorSpace seen into later BeginImage operations, so this operator
      // order matters.
      bool inNonGrayColorspace = false;
      
      PCL6Parser parser = new PCL6Parser()
      {
        OperationHandler = (operation) =>
        {
          switch (operation.ID)
          {
            case PCL6OperatorID.BeginPage:
              // Counted at BeginPage because copies are only known at EndPage, which may take this
              // count back down.
              metadata.Pages++;

              {
                PCL6Attribute? attrMediaSize =
                operation.Attributes.FirstOrDefault(a => a.ID == PCL6AttributeID.MediaSize);

                // The paper size from the last page that carries a recognised MediaSize wins.
                if (attrMediaSize != null && VpsxPageSize.TryGet(attrMediaSize.Value, out var pageSize))
                {
                  metadata.PaperSize = pageSize.Description;
                }
              }

              // The mere presence of DuplexPageMode marks the job as duplex, whatever its value.
              if (operation.Attributes.FirstOrDefault(a => a.ID == PCL6AttributeID.DuplexPageMode) != null)
              {
                metadata.IsDuplex = true;
              }
          
              break;
            
            case PCL6OperatorID.SetColorSpace:
              {
                var attrColorSpace = operation.Attributes.FirstOrDefault(a => a.ID == PCL6AttributeID.ColorSpace);
                
                if (attrColorSpace != null && attrColorSpace.Value is PCL6UByteValue ubyteVal)
                {
                  // Any colour space other than Gray counts as colour, but only once an image is
                  // drawn in it.
                  inNonGrayColorspace = (ubyteVal.Value != (int)PCL6ColorSpaceID.Gray);
                }
              }

              break;

            case PCL6OperatorID.SetBrushSource:
            case PCL6OperatorID.SetPenSource:
              if (!metadata.HasColor && HasRgbColorAttribute(operation))
              {
                metadata.HasColor = true;
              }

              break;

            case PCL6OperatorID.BeginImage:
              if (inNonGrayColorspace)
              {
                metadata.HasColor = true;
              }

              break;

            case PCL6OperatorID.EndPage:
              {
                int numCopies = 1;

                // NOTE: According to the PCL 6 Language Reference (HP 5969-0510), PageCopies defaults to 1
                if ((operation.Attributes.FirstOrDefault(a => a.ID == PCL6AttributeID.PageCopies)?.Value is IPCL6IntegerValue attrValue))
                {
                  numCopies = (int)attrValue.GetIntegerValue();
                }

                // Keeps the maximum over all pages, so one page with 3 copies makes the job report
                // 3.
                metadata.Copies = Math.Max(metadata.Copies, numCopies);

                // metadata.Pages gets incremented by BeginPage. However, if the page needs no marking,
                // it is not printed and does not count. So, if EndPage indicates 0 copies printed,
                // DECREMENT the page count.
                //
                // The reason we have to do this rather than compute it totally upfront is because
                // we don't know what the value of PageCopies is going to be at BeginPage time.
                if (numCopies == 0)
                {
                  metadata.Pages--;
                }
              }

              break;
          }

          // Returning false keeps the parser running through the whole stream.
          return false;
        }
      };
      
      // Feeds every buffered chunk to the same parser, so its state carries across reads until
      // ReadMore reports no more data.
      while (true)
      {
        state.ProcessBuffer(
          (buffer, offset, count) => parser.Process(buffer, offset, count));

        if (!(await state.ReadMore()))
        {
          break;
        }
      }
    }

    private static bool HasRgbColorAttribute(PCL6Operation operation)
    {
      return operation.Attributes.Any(a =>
      {
        if ((a.ID == PCL6AttributeID.RGBColor) || (a.ID == PCL6AttributeID.PrimaryArray))
        {
          if (a.Value is PCL6Array array)
          {
            return IsColorRgbSource(array);
          }
        }

        return false;
      });
    }

    private static bool IsColorRgbSource(PCL6Array array)
    {
      // We know we're calling SetBrushSource or SetPenSource and therefore we want to know whether the value
      // being passed is an RGB tuplet or a grayscale scaler.
      if (array.Values.Count != 3)
      {
        // We're only concerned about RGB values
        return false;
      }

      switch (array.DataType)
      {
        case PCL6DataType.ubyte_array:
          {
            // CONSIDER: 0.0f might be spacer/"don't care" value, so only process non-zero triplets
            int sum = array.Values.Cast<PCL6UByteValue>().Sum(ub => ub.Value);

            // Black (sum 0) and white (sum 765) are not treated as colour, but a grey such as
            // 128,128,128 still counts.
            return (sum != 0) && (sum != (255 + 255 + 255));
          }
        
        case PCL6DataType.real32_array:
          {
            decimal sum = array.Values.Cast<PCL6Real32Value>().Sum(r => (decimal)r.Value);

            // CONSIDER: 0.0f might be spacer/"don't care" value, so only process non-zero triplets
            return (sum != 0.0m) && (sum != 1.0m + 1.0m + 1.0m);
          }
      }

      return false;
    }
  }
}
