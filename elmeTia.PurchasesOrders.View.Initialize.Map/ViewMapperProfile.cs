/*
 * AutoMapper profile that registers two-way maps between view-layer producer-selection and
 * purchase-order parameter types and their application DTOs, so values can cross the layer
 * boundary in either direction.
 */
using elmeTia.PurchasesOrders.Utilities;
using elmeTia.PurchasesOrders.View.ParametersInstance.Create.ViewModel;
using AutoMapper;
using elmeTia.PurchasesOrders.Application.Shared.ParametersInstance.Dto;
using elmeTia.PurchasesOrders.View.ParametersInstance;
using elmeTia.PurchasesOrders.Application.Shared;

namespace elmeTia.PurchasesOrders.View.Initialize.Map
{
    public class ViewMapperProfile : Profile
    {
        public ViewMapperProfile()
        {
            // CreateMap is one-way, so each pair is registered twice; dropping a direction makes
            // mapping that way fail at runtime.
            CreateMap<SelectedProducer, SelectedProducerDto>();
            CreateMap<SelectedProducerDto, SelectedProducer>();
            CreateMap<PurchaseOrderProductListParameters, PurchaseOrderProductListParametersDto>();
            CreateMap<PurchaseOrderProductListParametersDto, PurchaseOrderProductListParameters>();
            CreateMap<PurchaseOrderCalculationParametersDto, PurchaseOrderCalculationParameters>();
            CreateMap<PurchaseOrderCalculationParameters, PurchaseOrderCalculationParametersDto>();
        }
    }
}
