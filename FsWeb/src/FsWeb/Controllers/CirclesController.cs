/*
 * Web API endpoint that computes a circle packing from rad and steps, then converts each returned
 * (triple, generation) pair to a Circle via CircleMapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using static CirclePackingFullFs;
using Microsoft.FSharp.Collections;
using Packing.Internal;

namespace FsWeb.Controllers
{
    public class CirclesController : ApiController
    {
        public IEnumerable<Circle> Get(double rad, int steps)
        {
            return ListModule.Map(
                new CircleFactory.CircleMapper(), Packer.ApollonianGasket(rad, steps));
        }
    }
}
