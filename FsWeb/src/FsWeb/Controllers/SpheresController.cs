/*
 * Web API endpoint for sphere packings: only steps and the shared PackingDefaults reach the
 * packer, while rad is applied afterwards by SphereMapper scaling every returned value.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Microsoft.FSharp.Collections;
using Packing.Internal;

namespace FsWeb.Controllers
{
    public class SpheresController : ApiController
    {
        public IEnumerable<Sphere> Get(double rad, int steps)
        {
            return ListModule.Map(
                new SphereFactory.SphereMapper(rad), SpherePackingInversionFs.Packer.ApollonianGasket(steps, PackingDefaults.DefaultMinRad, PackingDefaults.DefaultClans));
        }
    }
}
