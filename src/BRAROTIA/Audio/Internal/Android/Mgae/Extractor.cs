/*
 * Builds a request for sampler or synth files from lists of resource paths and disk paths, runs it
 * as an extraction job, and removes files the request does not use.
 */
using System;
using System.Collections.Generic;
 
namespace BRAROTIA.Audio.Internal.Android.Mgae 
{
	 public interface Extractor
	 {	            
		ExtractorRequest CreateRequestForSamplerFiles(List<String> resourcePaths, List<String> diskPaths);
		 
		ExtractorRequest CreateRequestForSamplingSynthFiles(List<String> resourcePaths, List<String> diskPaths);

		ExtractorJob Extract (ExtractorRequest extractorRequest);		

		void RemoveUnusedFiles (ExtractorRequest extractorRequest);    
	 }
}
